/*
 * Three auto-scroll damping modes: default, slow fade-out, and custom.
 */
namespace BitBenderGames
{
	public enum AutoScrollDampMode
	{
		DEFAULT,
		SLOW_FADE_OUT,
		CUSTOM
	}
}

/*
 * Two ways a perspective zoom can act: field of view or translation.
 */
namespace BitBenderGames
{
	public enum PerspectiveZoomMode
	{
		FIELD_OF_VIEW,
		TRANSLATION
	}
}

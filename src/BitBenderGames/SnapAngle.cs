/*
 * Two snap angles: straight at 0 degrees or diagonal at 45.
 */
namespace BitBenderGames
{
	public enum SnapAngle
	{
		Straight_0_Degrees,
		Diagonal_45_Degrees
	}
}

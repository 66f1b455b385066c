/*
 * Two camera planes: XY for side-scrolling and XZ for top-down.
 */
namespace BitBenderGames
{
	public enum CameraPlaneAxes
	{
		XY_2D_SIDESCROLL,
		XZ_TOP_DOWN
	}
}

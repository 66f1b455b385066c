// Stand-in for DOTween (DG.Tweening): control calls on a tween, which like DOTween's accept a
// tween that was never made (null).
namespace DG.Tweening
{
	public static class TweenExtensions
	{
		// Kill() stops without OnComplete; Kill(true) jumps to the end and calls it.
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t != null)
			{
				t.KillTween(complete);
			}
		}
	}
}

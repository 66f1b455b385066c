// Stand-in for DOTween (DG.Tweening): the settings chained on a tween or sequence; each returns
// the same tween so chains keep its type.
namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		// Eases are not played: every tween is linear.
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			t.unscaled = isIndependentUpdate;
			return t;
		}

		// -1 loops forever; each loop restarts from the start values.
		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			t.loops = loops;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
	}
}

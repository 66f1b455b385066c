// Stand-in for DOTween's UI module (DG.Tweening): fades of graphics (Image, Text, RawImage) and
// canvas groups, RectTransform anchor and size tweens, and typing a Text. Linear, end value exact.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class DOTweenModuleUI
	{
		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float start = target.color.a;
				return k =>
				{
					Color color = target.color;
					color.a = ShortcutExtensions.Lerp(start, endValue, k);
					target.color = color;
				};
			});
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float start = target.alpha;
				return k => target.alpha = ShortcutExtensions.Lerp(start, endValue, k);
			});
		}

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Vector2 start = target.anchoredPosition;
				return k => target.anchoredPosition = ShortcutExtensions.Lerp(start, endValue, k);
			});
		}

		// Snapping to whole numbers is never asked for in src/ (always false), so it is unused.
		public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return new Tweener(target, duration, () =>
			{
				Vector2 start = target.anchoredPosition;
				return k => target.anchoredPosition = new Vector2(ShortcutExtensions.Lerp(start.x, endValue, k), start.y);
			});
		}

		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return new Tweener(target, duration, () =>
			{
				Vector2 start = target.anchoredPosition;
				return k => target.anchoredPosition = new Vector2(start.x, ShortcutExtensions.Lerp(start.y, endValue, k));
			});
		}

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping)
		{
			return new Tweener(target, duration, () =>
			{
				Vector2 start = target.sizeDelta;
				return k => target.sizeDelta = ShortcutExtensions.Lerp(start, endValue, k);
			});
		}

		// Shows the first characters of the end text, as many as the time played allows.
		// Rich-text tags and scrambling are not used by src/ (plain text, ScrambleMode.None).
		public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled, ScrambleMode scrambleMode)
		{
			return new Tweener(target, duration, () => k => target.text = endValue.Substring(0, (int)(k * endValue.Length)));
		}
	}
}

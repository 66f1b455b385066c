// Stand-in for DOTween (DG.Tweening): the Transform shortcuts that src/ calls. Each tween reads
// its start value when it starts and moves linearly to the end value, set exactly at the end.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 start = target.localScale;
				return k => target.localScale = Lerp(start, endValue, k);
			});
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 start = target.position;
				return k => target.position = new Vector3(start.x, Lerp(start.y, endValue, k), start.z);
			});
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 start = target.localPosition;
				return k => target.localPosition = Lerp(start, endValue, k);
			});
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 start = target.localPosition;
				return k => target.localPosition = new Vector3(Lerp(start.x, endValue, k), start.y, start.z);
			});
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 start = target.eulerAngles;
				return k => target.eulerAngles = LerpAngles(start, endValue, k);
			});
		}

		// The engine's stand-in keeps one rotation that turns nothing, so local and world are one.
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
		{
			return target.DORotate(endValue, duration);
		}

		// Moves from the current position through the points, an equal share of the time for each
		// leg, in straight lines. Path type, mode and resolution only shape curves, so they are unused.
		public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3[] points = new Vector3[path.Length + 1];
				points[0] = target.position;
				path.CopyTo(points, 1);
				return k =>
				{
					float leg = k * path.Length;
					int i = Math.Min((int)leg, path.Length - 1);
					target.position = Lerp(points[i], points[i + 1], k >= 1 ? 1 : leg - i);
				};
			});
		}

		internal static float Lerp(float start, float end, float k)
		{
			return k >= 1 ? end : start + (end - start) * k;
		}

		internal static Vector2 Lerp(Vector2 start, Vector2 end, float k)
		{
			return new Vector2(Lerp(start.x, end.x, k), Lerp(start.y, end.y, k));
		}

		internal static Vector3 Lerp(Vector3 start, Vector3 end, float k)
		{
			return new Vector3(Lerp(start.x, end.x, k), Lerp(start.y, end.y, k), Lerp(start.z, end.z, k));
		}

		// Turns each angle the short way round, and lands on the end angles as given.
		static Vector3 LerpAngles(Vector3 start, Vector3 end, float k)
		{
			return new Vector3(LerpAngle(start.x, end.x, k), LerpAngle(start.y, end.y, k), LerpAngle(start.z, end.z, k));
		}

		static float LerpAngle(float start, float end, float k)
		{
			float turn = ((end - start) % 360 + 540) % 360 - 180;
			return k >= 1 ? end : start + turn * k;
		}
	}
}

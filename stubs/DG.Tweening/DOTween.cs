// Stand-in for DOTween (DG.Tweening): makes sequences and moves every running tween on once a
// frame, after the LateUpdates, by the frame's scaled time (unscaled after SetUpdate(true)).
// A tween made during a frame first moves on the next frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		static readonly List<Tween> running = new List<Tween>();
		static readonly List<Tween> made = new List<Tween>();

		static DOTween()
		{
			EngineLoop.LateTick += Update;
		}

		public static Sequence Sequence()
		{
			return new Sequence();
		}

		internal static void Add(Tween tween)
		{
			made.Add(tween);
		}

		static void Update()
		{
			for (int i = 0; i < running.Count; i++)
			{
				Tween tween = running[i];
				if (!tween.killed && !tween.inSequence)
				{
					try
					{
						tween.Step(tween.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
					}
					catch (System.Exception e)
					{
						// Like DOTween, a callback that throws is logged and ends only its own tween.
						tween.killed = true;
						Debug.LogException(e);
					}
				}
			}
			running.RemoveAll(tween => tween.killed || tween.inSequence);
			running.AddRange(made);
			made.Clear();
		}
	}
}

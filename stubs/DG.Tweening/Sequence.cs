// Stand-in for DOTween (DG.Tweening): a timeline of tweens, intervals and callbacks. The tweens
// in it are driven by it, in the order they were added, so a later one wins on a shared value.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public class Sequence : Tween
	{
		readonly List<Tween> items = new List<Tween>();
		readonly List<float> times = new List<float>();
		float duration;
		float lastTime;

		internal override float Duration
		{
			get { return duration; }
		}

		public Sequence Append(Tween tween)
		{
			return Insert(duration, tween);
		}

		public Sequence Join(Tween tween)
		{
			return Insert(lastTime, tween);
		}

		public Sequence Insert(float atPosition, Tween tween)
		{
			tween.inSequence = true;
			items.Add(tween);
			times.Add(atPosition);
			lastTime = atPosition;
			duration = Math.Max(duration, atPosition + tween.FullDuration);
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			lastTime = duration;
			duration += interval;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			return Append(new Interval(callback));
		}

		internal override void Play(float from, float to)
		{
			for (int i = 0; i < items.Count && !killed; i++)
			{
				Tween item = items[i];
				if (item.killed || times[i] > to + Epsilon)
				{
					continue;
				}
				// An item whose end is reached is played to its end whatever rounding left over.
				float end = times[i] + item.FullDuration;
				item.Step(to >= end - Epsilon ? float.PositiveInfinity : Math.Max(0, to - Math.Max(from, times[i])));
				if (item.killed && !item.completed)
				{
					// An item killed or left without its target stops the whole sequence.
					killed = true;
				}
			}
		}

		internal override void Restart()
		{
			foreach (Tween item in items)
			{
				item.Reset();
			}
		}

		// A callback in a sequence: nothing to play, its OnComplete is the callback.
		class Interval : Tween
		{
			public Interval(TweenCallback callback)
			{
				onComplete = callback;
			}

			internal override float Duration
			{
				get { return 0; }
			}

			internal override void Play(float from, float to)
			{
			}
		}
	}
}

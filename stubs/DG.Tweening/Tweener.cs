// Stand-in for DOTween (DG.Tweening): a tween of one target value. When it starts it reads the
// start value and gets back the setter that places the value at a fraction (0 to 1) of the way.
using System;

namespace DG.Tweening
{
	public class Tweener : Tween
	{
		readonly UnityEngine.Object target;
		readonly float duration;
		readonly Func<Action<float>> begin;
		Action<float> apply;

		internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
		{
			this.target = target;
			this.duration = duration;
			this.begin = begin;
		}

		internal override float Duration
		{
			get { return duration; }
		}

		internal override bool Gone
		{
			get { return target == null; }
		}

		internal override void Begin()
		{
			apply = begin();
		}

		internal override void Play(float from, float to)
		{
			apply(to >= duration ? 1f : to / duration);
		}
	}
}

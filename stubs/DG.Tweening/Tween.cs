// Stand-in for DOTween (DG.Tweening): the base of tweens and sequences. A tween waits out its
// delay, plays its loops (restarting each one) and calls OnComplete after the last; Step moves it
// on by one frame's time.
using System;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public abstract class Tween
	{
		// Frame times add up in floats; a tween this close to its end has reached it.
		internal const float Epsilon = 0.0001f;

		internal float delay;
		internal int loops = 1;
		internal bool unscaled;
		internal bool inSequence;
		internal TweenCallback onComplete;
		internal bool killed;
		internal bool completed;
		bool started;
		float waited;
		float position;
		int loop;

		protected Tween()
		{
			DOTween.Add(this);
		}

		// Length of one loop, delay not included.
		internal abstract float Duration { get; }

		internal float FullDuration
		{
			get { return delay + Duration * loops; }
		}

		// True when the target was destroyed: the tween then stops silently.
		internal virtual bool Gone
		{
			get { return false; }
		}

		// Called once, when the tween starts after its delay (a tweener reads its start value).
		internal virtual void Begin()
		{
		}

		// Plays the current loop from time 'from' to time 'to'.
		internal abstract void Play(float from, float to);

		// Called when a new loop starts.
		internal virtual void Restart()
		{
		}

		internal void KillTween(bool complete)
		{
			if (killed)
			{
				return;
			}
			if (complete && !Gone)
			{
				Start();
				Play(position, Duration);
				if (!killed)
				{
					Finish();
				}
			}
			killed = true;
		}

		internal void Step(float dt)
		{
			if (Gone)
			{
				killed = true;
				return;
			}
			if (waited < delay)
			{
				waited += dt;
				if (waited < delay - Epsilon)
				{
					return;
				}
				dt = Math.Max(0, waited - delay);
				waited = delay;
			}
			Start();
			while (!killed)
			{
				float to = position + dt;
				if (to < Duration - Epsilon)
				{
					Play(position, to);
					position = to;
					return;
				}
				Play(position, Duration);
				if (killed)
				{
					return;
				}
				dt = Math.Max(0, to - Duration);
				loop++;
				if (loops != -1 && loop >= loops)
				{
					Finish();
					return;
				}
				position = 0;
				Restart();
			}
		}

		// Makes the tween play again from its beginning (its sequence loops); start values are kept.
		internal void Reset()
		{
			killed = false;
			completed = false;
			waited = 0;
			position = 0;
			loop = 0;
			Restart();
		}

		void Start()
		{
			if (!started)
			{
				started = true;
				Begin();
			}
		}

		void Finish()
		{
			killed = true;
			completed = true;
			if (onComplete != null)
			{
				onComplete();
			}
		}
	}
}

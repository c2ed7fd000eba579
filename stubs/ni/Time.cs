// Replacement of the game framework's time utilities (ni.utils timers and tweens, and the appear
// effect of ni.utils.profile). Nothing runs by itself: the host advances time with W.advanceTime,
// which runs the due timer jobs and moves the added tweens on.
using System;
using System.Collections.Generic;
using UnityEngine;
using ni.game.based;

namespace ni.utils
{
	public static class TimerUtil
	{
		private class Job
		{
			public float dueTime;
			public VoidDelegate action;
		}

		private static readonly List<Job> ourJobs = new List<Job>();
		private static float ourTime;

		/// <summary>Runs action once time has advanced by delay. The name, repeat flag and priority
		/// only label the job here.</summary>
		public static void schedule(float delay, VoidDelegate action, string jobName, bool isRepeat, int priority)
		{
			ourJobs.Add(new Job { dueTime = ourTime + delay, action = action });
		}

		internal static void advance(float seconds)
		{
			ourTime += seconds;
			foreach (var job in ourJobs.ToArray())
			{
				if (job.dueTime <= ourTime)
				{
					ourJobs.Remove(job);
					job.action();
				}
			}
		}

		internal static void reset()
		{
			ourJobs.Clear();
			ourTime = 0;
		}
	}

	public delegate void TweenUpdater(object value);

	public class TweenEase
	{
		private readonly Func<float, float> myEase;

		public TweenEase(Func<float, float> ease)
		{
			myEase = ease;
		}

		public float apply(float t)
		{
			return myEase(t);
		}

		public static float easeOutQuad(float t)
		{
			return 1 - (1 - t) * (1 - t);
		}

		public static float easeInQuad(float t)
		{
			return t * t;
		}

		public static float easeOutCubic(float t)
		{
			return 1 - (1 - t) * (1 - t) * (1 - t);
		}
	}

	public abstract class Tween
	{
		private const float FRAME_TIME = 1f / 60;

		public bool isFinished { get; protected set; }

		/// <summary>Starts the tween again from its beginning.</summary>
		public virtual void run()
		{
			isFinished = false;
		}

		/// <summary>Moves the tween on by seconds and returns the time left over past its end.</summary>
		public abstract float update(float seconds);

		/// <summary>One frame on, or, when not animated, straight to the end.</summary>
		public void step(bool isAnimated)
		{
			update(isAnimated ? FRAME_TIME : float.MaxValue);
		}

		/// <summary>Takes the tween out of the update; may be called more than once.</summary>
		public void destroy()
		{
			TweenUtil.abort(this);
		}
	}

	/// <summary>Moves a value from one number to another over a duration.</summary>
	public class TweenVO : Tween
	{
		private readonly float myDuration, myFrom, myTo;
		private readonly TweenEase myEase;
		private readonly TweenUpdater myUpdater;
		private float myElapsed;

		public TweenVO(float duration, float from, float to, TweenEase ease, TweenUpdater updater)
		{
			myDuration = duration;
			myFrom = from;
			myTo = to;
			myEase = ease;
			myUpdater = updater;
		}

		public override void run()
		{
			base.run();
			myElapsed = 0;
		}

		public override float update(float seconds)
		{
			if (isFinished)
			{
				return seconds;
			}
			myElapsed += seconds;
			float t = myDuration <= 0 ? 1 : Math.Min(1, myElapsed / myDuration);
			myUpdater(myFrom + (myTo - myFrom) * (myEase == null ? t : myEase.apply(t)));
			if (t < 1)
			{
				return 0;
			}
			isFinished = true;
			return myElapsed - myDuration;
		}
	}

	/// <summary>Plays its tweens one after another.</summary>
	public class TweenQueue : Tween
	{
		private readonly Tween[] myTweens;
		private int myIndex;

		public TweenQueue(Tween[] tweens)
		{
			myTweens = tweens;
		}

		public override void run()
		{
			base.run();
			myIndex = 0;
			foreach (var tween in myTweens)
			{
				tween.run();
			}
		}

		public override float update(float seconds)
		{
			while (myIndex < myTweens.Length)
			{
				seconds = myTweens[myIndex].update(seconds);
				if (!myTweens[myIndex].isFinished)
				{
					return 0;
				}
				myIndex++;
			}
			isFinished = true;
			return seconds;
		}
	}

	public static class TweenUtil
	{
		private static readonly List<Tween> ourTweens = new List<Tween>();

		public static void add(Tween tween)
		{
			if (!ourTweens.Contains(tween))
			{
				ourTweens.Add(tween);
			}
		}

		/// <summary>Stops the tween where it is.</summary>
		public static void abort(Tween tween)
		{
			ourTweens.Remove(tween);
		}

		/// <summary>A tween of the object's alpha. Whether the engine would fade its children too
		/// (isRecursive) only changes what it draws.</summary>
		public static Tween getTween(MeshAnimatorObject obj, bool isRecursive, float from, float to, float duration, TweenEase ease = null)
		{
			return new TweenVO(duration, from, to, ease, (value) =>
			{
				obj.setAlpha((float)value);
			});
		}

		internal static void advance(float seconds)
		{
			foreach (var tween in ourTweens.ToArray())
			{
				if (ourTweens.Contains(tween))
				{
					tween.update(seconds);
					if (tween.isFinished)
					{
						ourTweens.Remove(tween);
					}
				}
			}
		}

		internal static void reset()
		{
			ourTweens.Clear();
		}
	}

	public static class TransformUtil
	{
		public static void setPositionOffsetZ(Transform transform, float z)
		{
			Vector3 position = transform.localPosition;
			transform.localPosition = new Vector3(position.x, position.y, z);
		}
	}
}

namespace ni.utils.profile
{
	public static class EffectsUtil
	{
		private const float APPEAR_TIME = 0.3f;

		/// <summary>Puts the object at position and scales it up from 0 over APPEAR_TIME; then complete runs.</summary>
		public static void actionPopupAppear(BaseObject obj, Vector3 position, VoidDelegate complete)
		{
			obj.transform.localPosition = position;
			Vector3 scale = obj.transform.localScale;
			TweenUtil.add(new TweenQueue(new Tween[]
			{
				new TweenVO(APPEAR_TIME, 0, 1, new TweenEase(TweenEase.easeOutQuad), (value) =>
				{
					float f = (float)value;
					obj.transform.localScale = new Vector3(scale.x * f, scale.y * f, scale.z);
				}),
				new TweenVO(0, 1, 1, null, (value) =>
				{
					complete();
				})
			}));
		}
	}
}

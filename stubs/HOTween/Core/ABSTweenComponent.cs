// Stand-in for HOTween (outside code): ABSTweenComponent, the timeline shared by tweens and sequences.
using System;

namespace Holoville.HOTween.Core
{
	/// <summary>
	/// A timeline of <c>loops</c> loops (-1: endless) of <c>duration</c> seconds each, after
	/// <c>delay</c> seconds. The frame loop moves it forward; GoTo jumps. Callbacks run on start,
	/// on each update, at the end of each loop and at the end of the last one.
	/// </summary>
	public abstract class ABSTweenComponent : IHOTweenComponent
	{
		protected float mDuration;
		protected float mDelay;
		protected int mLoops = 1;
		protected LoopType mLoopType = LoopType.Restart;

		float mElapsed;
		float mWaited;
		bool mStarted;
		int mCompletedLoops;

		internal bool killed;
		/// <summary>The sequence that runs this one; null when the frame loop runs it.</summary>
		internal Sequence owner;

		struct Call
		{
			public TweenDelegate.TweenCallback plain;
			public TweenDelegate.TweenCallbackWParms withParms;
			public object[] parms;
		}

		readonly Call[] calls = new Call[Enum.GetValues(typeof(CallbackType)).Length];

		public float duration
		{
			get { return mDuration; }
		}

		/// <summary>Delay plus all loops; endless loops never end.</summary>
		public float fullDuration
		{
			get { return mLoops < 0 ? float.PositiveInfinity : mDelay + mDuration * mLoops; }
		}

		public float elapsed
		{
			get { return mElapsed; }
		}

		public bool isComplete { get; private set; }

		public bool isPaused { get; protected set; }

		public void Play()
		{
			isPaused = false;
			if (!killed && owner == null)
			{
				HOTween.Register(this);
			}
		}

		public void Pause()
		{
			isPaused = true;
		}

		/// <summary>Stops for good: no more values and no more callbacks.</summary>
		public virtual void Kill()
		{
			killed = true;
		}

		public void ApplyCallback(CallbackType type, TweenDelegate.TweenCallback callback)
		{
			calls[(int)type] = new Call { plain = callback };
		}

		public void ApplyCallback(CallbackType type, TweenDelegate.TweenCallbackWParms callback, params object[] parms)
		{
			calls[(int)type] = new Call { withParms = callback, parms = parms };
		}

		internal void SetCallback(CallbackType type, TweenDelegate.TweenCallback plain, TweenDelegate.TweenCallbackWParms withParms, object[] parms)
		{
			calls[(int)type] = new Call { plain = plain, withParms = withParms, parms = parms };
		}

		protected void Fire(CallbackType type)
		{
			Call c = calls[(int)type];
			if (c.plain != null)
			{
				c.plain();
			}
			if (c.withParms != null)
			{
				c.withParms(new TweenEvent(this, c.parms));
			}
		}

		/// <summary>Moves the timeline on by dt seconds; true once it has ended.</summary>
		internal bool Advance(float dt)
		{
			if (killed || isComplete)
			{
				return true;
			}
			if (mWaited < mDelay)
			{
				mWaited += dt;
				if (mWaited < mDelay)
				{
					return false;
				}
				dt = mWaited - mDelay;
			}
			return Seek(mElapsed + dt);
		}

		/// <summary>
		/// Jumps to the time (delay not counted) and sets the values there; reaching the end
		/// completes the timeline. True when it has ended.
		/// </summary>
		public bool GoTo(float time)
		{
			if (killed)
			{
				return false;
			}
			mWaited = mDelay;
			return Seek(Math.Max(0f, time));
		}

		bool Seek(float time)
		{
			if (isComplete)
			{
				return true;
			}
			if (!mStarted)
			{
				mStarted = true;
				Startup();
				Fire(CallbackType.OnStart);
				if (killed)
				{
					return true;
				}
			}
			mElapsed = time;

			bool ended = mLoops >= 0 && (mDuration <= 0f || time >= mDuration * mLoops);
			int loop;
			float loopTime;
			if (ended)
			{
				loop = Math.Max(mLoops - 1, 0);
				loopTime = mDuration;
			}
			else
			{
				loop = mDuration > 0f ? (int)(time / mDuration) : 0;
				loopTime = time - loop * mDuration;
			}

			bool backwards = mLoopType == LoopType.Yoyo && loop % 2 == 1;
			ApplyAt(backwards ? mDuration - loopTime : loopTime);
			Fire(CallbackType.OnUpdate);

			int doneLoops = ended ? Math.Max(mLoops, 1) : loop;
			while (mCompletedLoops < doneLoops && !killed)
			{
				mCompletedLoops++;
				Fire(CallbackType.OnStepComplete);
			}
			if (ended && !killed)
			{
				isComplete = true;
				Fire(CallbackType.OnComplete);
			}
			return ended;
		}

		/// <summary>Called once, when the timeline first moves.</summary>
		protected virtual void Startup() { }

		/// <summary>Sets the values at the time within one loop (0 to duration).</summary>
		protected abstract void ApplyAt(float loopTime);

		/// <summary>Whether this timeline moves the given object.</summary>
		internal abstract bool Targets(object target);

		/// <summary>Whether the target's member values are still there to be set.</summary>
		internal virtual bool TargetAlive
		{
			get { return true; }
		}
	}
}

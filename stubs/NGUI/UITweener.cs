// Stand-in for NGUI (outside code): UITweener, the base of the Tween* components that move a value to its end over the frame loop.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs in Update: after <c>delay</c> seconds the factor goes from 0 to 1 over <c>duration</c>
/// seconds (real time unless ignoreTimeScale is cleared), shaped by <c>method</c>. A Once tween
/// that reaches 1 samples its end value, disables itself and runs onFinished; Loop and PingPong
/// tweens run on and also run onFinished at each end. Delegates added with AddOnFinished stay for
/// later runs of the same tween; SetOnFinished replaces them.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	/// <summary>The tween whose onFinished is running.</summary>
	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted = false;
	float mWaited = 0f;
	float mFactor = 0f;
	float mDirection = 1f;

	/// <summary>How far the tween has gone, 0 to 1, before easing.</summary>
	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01(value); }
	}

	public float amountPerDelta
	{
		get { return duration > 0f ? mDirection / duration : 1000f * mDirection; }
	}

	protected virtual void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mWaited = 0f;
		}
		if (mWaited < delay)
		{
			mWaited += delta;
			if (mWaited < delay)
			{
				return;
			}
			delta = mWaited - delay;
		}

		mFactor += amountPerDelta * delta;
		if (style == Style.Once)
		{
			bool done = mDirection > 0f ? mFactor >= 1f : mFactor <= 0f;
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, done);
			if (done)
			{
				enabled = false;
				Finished();
			}
			return;
		}

		bool reachedEnd = false;
		if (style == Style.Loop)
		{
			if (mFactor > 1f)
			{
				mFactor -= (float)System.Math.Floor(mFactor);
				reachedEnd = true;
			}
			else if (mFactor < 0f)
			{
				mFactor += (float)System.Math.Ceiling(-mFactor);
				reachedEnd = true;
			}
		}
		else
		{
			if (mFactor > 1f)
			{
				mFactor = 2f - mFactor;
				mDirection = -1f;
				reachedEnd = true;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mDirection = 1f;
				reachedEnd = true;
			}
		}
		Sample(mFactor, false);
		if (reachedEnd)
		{
			Finished();
		}
	}

	void Finished()
	{
		UITweener before = current;
		current = this;
		try
		{
			EventDelegate.Execute(onFinished);
		}
		finally
		{
			current = before;
		}
	}

	public void SetOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Set(onFinished, del);
	}

	public void SetOnFinished(EventDelegate del)
	{
		EventDelegate.Set(onFinished, del);
	}

	public void AddOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Add(onFinished, del);
	}

	public void AddOnFinished(EventDelegate del)
	{
		EventDelegate.Add(onFinished, del);
	}

	/// <summary>Applies the value at factor (0 to 1), shaped by the method.</summary>
	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn:
				val = 1f - Mathf.Cos(val * Mathf.PI * 0.5f);
				break;
			case Method.EaseOut:
				val = Mathf.Sin(val * Mathf.PI * 0.5f);
				break;
			case Method.EaseInOut:
				val = (1f - Mathf.Cos(val * Mathf.PI)) * 0.5f;
				break;
			case Method.BounceIn:
				val = 1f - Bounce(1f - val);
				break;
			case Method.BounceOut:
				val = Bounce(val);
				break;
		}
		if (factor >= 1f)
		{
			val = 1f;
		}
		else if (factor <= 0f)
		{
			val = 0f;
		}
		OnUpdate(val, isFinished);
	}

	static float Bounce(float t)
	{
		if (t < 1f / 2.75f)
		{
			return 7.5625f * t * t;
		}
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return 7.5625f * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return 7.5625f * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}

	/// <summary>Puts the tween back to its start (the end when playing backwards), to run again.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	/// <summary>Runs the tween towards its end (forward) or its start.</summary>
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>
	/// The object's T, added when missing, set to run once from its start over duration seconds.
	/// With no duration the Tween* Begin methods apply the end value at once; onFinished then runs
	/// in the next frame, so delegates added after Begin still run.
	/// </summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		comp.mStarted = false;
		comp.mWaited = 0f;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}

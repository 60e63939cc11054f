// Stand-in for NGUI (outside code): TweenAlpha, fades the UIRect (widget or panel) on its object, or the first one below it.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;
	bool mLooked;

	UIRect rect
	{
		get
		{
			if (!mLooked || mRect == null)
			{
				mLooked = true;
				mRect = GetComponent<UIRect>();
				if (mRect == null)
				{
					mRect = GetComponentInChildren<UIRect>();
				}
			}
			return mRect;
		}
	}

	/// <summary>The current alpha; 1 when there is nothing to fade.</summary>
	public float value
	{
		get { return rect != null ? rect.alpha : 1f; }
		set
		{
			if (rect != null)
			{
				rect.alpha = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = factor >= 1f ? to : from + (to - from) * factor;
	}

	/// <summary>Fades from the current alpha to the given one over duration seconds.</summary>
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
		}
		return comp;
	}
}

// Stand-in for NGUI (outside code): TweenFill, changes the fill amount of the sprite on its object.
using UnityEngine;

public class TweenFill : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UISprite mSprite;

	UISprite sprite
	{
		get
		{
			if (mSprite == null)
			{
				mSprite = GetComponent<UISprite>();
			}
			return mSprite;
		}
	}

	/// <summary>The sprite's fill amount; 1 without a sprite.</summary>
	public float value
	{
		get { return sprite != null ? sprite.fillAmount : 1f; }
		set
		{
			if (sprite != null)
			{
				sprite.fillAmount = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = factor >= 1f ? to : from + (to - from) * factor;
	}

	/// <summary>Fills from the current amount to the given one over duration seconds.</summary>
	public static TweenFill Begin(GameObject go, float duration, float fill)
	{
		TweenFill comp = UITweener.Begin<TweenFill>(go, duration);
		comp.from = comp.value;
		comp.to = Mathf.Clamp01(fill);
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
		}
		return comp;
	}
}

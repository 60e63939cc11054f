// Stand-in for NGUI (outside code): UIProgressBar, a value from 0 to 1 shown as the fill of its foreground sprite.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The value is kept between 0 and 1; with numberOfSteps above 1 it snaps to the nearest step.
/// A UISprite foreground shows it as its fill amount. onChange runs when it changes.
/// </summary>
public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public int numberOfSteps = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get
		{
			if (numberOfSteps > 1)
			{
				return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			}
			return mValue;
		}
		set
		{
			float before = this.value;
			mValue = Mathf.Clamp01(value);
			float after = this.value;
			UISprite sprite = foregroundWidget as UISprite;
			if (sprite != null)
			{
				sprite.fillAmount = after;
			}
			if (before != after)
			{
				UIProgressBar was = current;
				current = this;
				try
				{
					EventDelegate.Execute(onChange);
				}
				finally
				{
					current = was;
				}
			}
		}
	}
}

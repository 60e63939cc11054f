/*
 * Animates an integer label from its current value to a target over a fixed time. It can also tint
 * the label by progress toward a desired value and flash a signed difference on a second label.
 * SetValue stores the target and a per-second rate. Update advances a float value each frame,
 * rounds it and rewrites the text only when the rounded number changes. UpdateNumber formats the
 * text and then picks a colour band.
 */
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;

public class NumberTickerLabel : MonoBehaviour
{
	[SerializeField]
	private UILabel targetLabel;

	[SerializeField]
	private UILabel accompanyingLabel;

	[SerializeField]
	private List<Color> colourRange;

	[SerializeField]
	private List<float> valueRange;

	/// <summary>
	/// Starts at int.MinValue so the first SetValue clamps it to 0 and ticks up from zero. Before
	/// any SetValue, the first Update finds a zero rate and snaps the rounded value straight to 0,
	/// showing "0".
	/// </summary>
	private float currentValue = int.MinValue;

	private int currentValueRounded = int.MinValue;

	private int targetValue;

	private float updateRate;

	private int currentColourIndex = -1;

	[SerializeField]
	private float tickingUpTime = 2f;

	[SerializeField]
	private float accompanyingLabelFadeInTime = 0.5f;

	[SerializeField]
	private float accompanyingLabelFadeStayFadedInTime = 1.5f;

	[SerializeField]
	private float accompanyingLabelFadeOutTime = 0.5f;

	private Sequence sequence;

	private int desiredValue;

	private void Awake()
	{
		if (targetLabel == null)
		{
			targetLabel = GetComponent<UILabel>();
			if (targetLabel == null)
				targetLabel = GetComponentsInChildren<UILabel>(true).FirstOrDefault();
		}
		if (accompanyingLabel != null)
		{
			accompanyingLabel.alpha = 0f;
		}
	}

	private void Update()
	{
		if (currentValueRounded != targetValue)
		{
			int previousRounded = currentValueRounded;
			currentValue += updateRate * Time.deltaTime;
			currentValueRounded = Mathf.RoundToInt(currentValue);
			// Clamps overshoot in the direction of travel, so the last frame lands exactly on the
			// target instead of passing it.
			if (currentValueRounded > targetValue && updateRate >= 0f)
			{
				currentValueRounded = targetValue;
			}
			else if (currentValueRounded < targetValue && updateRate <= 0f)
			{
				currentValueRounded = targetValue;
			}
			if (currentValueRounded != previousRounded)
			{
				UpdateNumber();
			}
		}
	}

	public void SetDesiredValue(int value)
	{
		// Only stored here; the colour reflects it from the next UpdateNumber on.
		desiredValue = value;
	}

	public void SetValue(int value, bool instant = false)
	{
		targetValue = value;
		if (currentValue < 0f)
		{
			currentValue = 0f;
		}
		float difference = (float)targetValue - currentValue;
		// The instant path shows the target at once and skips the difference flash.
		if (instant)
		{
			currentValue = targetValue;
			currentValueRounded = targetValue;
			UpdateNumber();
			return;
		}
		// The rate makes the whole change take tickingUpTime seconds whatever its size: from 0 to
		// 100 with the default 2 seconds, it moves 50 per second.
		updateRate = difference / tickingUpTime;
		if (accompanyingLabel != null)
		{
			int roundedDifference = Mathf.RoundToInt(difference);
			if (roundedDifference != 0)
			{
				if (roundedDifference > 0)
				{
					accompanyingLabel.text = "+" + roundedDifference;
				}
				else
				{
					accompanyingLabel.text = roundedDifference.ToString();
				}
				// Fades in, holds at full alpha for the stay time by tweening to the same value,
				// then fades out.
				sequence = new Sequence();
				sequence.Append(HOTween.To(accompanyingLabel, accompanyingLabelFadeInTime, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseOutBack)));
				sequence.Append(HOTween.To(accompanyingLabel, accompanyingLabelFadeStayFadedInTime, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseOutBack)));
				sequence.Append(HOTween.To(accompanyingLabel, accompanyingLabelFadeOutTime, new TweenParms().Prop("alpha", 0).Ease(EaseType.EaseOutBack)));
				sequence.Play();
			}
		}
	}

	private void UpdateNumber()
	{
		if (targetLabel != null)
		{
			targetLabel.text = StringUtils.AddCommasToNumber(currentValueRounded);
		}
		if (desiredValue <= 0 || colourRange == null || valueRange == null)
		{
			return;
		}
		float fraction = (float)currentValueRounded / (float)desiredValue;
		if (colourRange == null || valueRange == null)
		{
			return;
		}
		// Picks the first band whose threshold exceeds the fraction, else the last colour, so
		// valueRange needs at least one entry fewer than colourRange. With thresholds 0.5 and 1
		// and three colours, a fraction of 0.7 picks index 1.
		for (int i = 0; i < colourRange.Count; i++)
		{
			if (i == colourRange.Count - 1)
			{
				SetColourIndex(i);
				break;
			}
			if (fraction < valueRange[i])
			{
				SetColourIndex(i);
				break;
			}
		}
	}

	private void SetColourIndex(int index)
	{
		if (currentColourIndex != index)
		{
			currentColourIndex = index;
			if (currentColourIndex >= 0 && currentColourIndex < colourRange.Count && targetLabel != null)
			{
				targetLabel.color = colourRange[currentColourIndex];
			}
		}
	}

	private void OnDestroy()
	{
		if (sequence != null)
		{
			sequence.Kill();
		}
	}
}

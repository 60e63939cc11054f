/*
 * Animates a numeric label when its value changes. SetValue eases the shown number toward the new
 * value while two sequences pulse the label's color and font size up to emphasis and back. The
 * number tween writes through the LabelValue property. The sequences use the color and size
 * captured in Awake as the values to return to.
 */
using System.Linq;
using UnityEngine;
using Holoville.HOTween;

public class ChangeEmphasisLabel : MonoBehaviour
{
	public UILabel TargetLabel;

	public Color HighlightColor = new Color(1, 0, 0, 1);
	public float EmphasisInTime = 0.5f;
	public float EmphasisHoldTime = 1f;
	public float EmphasisOutTime = 0.5f;

	/// <summary>
	/// Stays 30 only when TargetLabel is unset at Awake; otherwise Awake replaces it with the
	/// label's own size.
	/// </summary>
	private int defaultFontSize = 30;
	public int EmphasisFontSize = 50;

	private Tweener tweener;
	private Sequence colorSequence, sizeSequence;
	private Color defaultColor;

	private float labelValue;
	/// <summary>
	/// HOTween animates this property by its name in SetValue, so renaming it breaks the number
	/// tween. Each set rewrites the label text with comma grouping.
	/// </summary>
	public float LabelValue
	{
		get
		{
			return labelValue;
		}
		set
		{
			labelValue = value;
			if (TargetLabel != null)
			{
				TargetLabel.text = StringUtils.AddCommasToNumber(labelValue);
			}
		}
	}

	// Use this for initialization
	void Awake()
	{
		if (TargetLabel != null)
		{
			defaultColor = TargetLabel.color;
			defaultFontSize = TargetLabel.fontSize;
		}
	}

	void StopTween()
	{
		if (tweener != null)
		{
			tweener.Kill();
			tweener = null;
		}
	}

	public void SetValue(float newValue)
	{
		if (TargetLabel != null)
		{
			// Kills a running number tween so a new target restarts from whatever value is
			// showing.
			StopTween();
			TweenParms parms = new TweenParms();
			parms.NewProp("LabelValue", newValue);
			parms.Ease(EaseType.EaseOutQuad);

			tweener = HOTween.To(this, EmphasisInTime, parms);

			colorSequence = new Sequence();
			colorSequence.Append(HOTween.To(TargetLabel, EmphasisInTime, new TweenParms().Prop("color", HighlightColor).Ease(EaseType.EaseOutBack)));
			// Tweens to the color already reached, so it holds the highlight for EmphasisHoldTime.
			// With the default times the whole pulse lasts 0.5 + 1 + 0.5 = 2 seconds.
			colorSequence.Append(HOTween.To(TargetLabel, EmphasisHoldTime, new TweenParms().Prop("color", HighlightColor).Ease(EaseType.EaseOutBack)));
			colorSequence.Append(HOTween.To(TargetLabel, EmphasisOutTime, new TweenParms().Prop("color", defaultColor).Ease(EaseType.EaseOutBack)));
			colorSequence.Play();

			sizeSequence = new Sequence();
			sizeSequence.Append(HOTween.To(TargetLabel, EmphasisInTime, new TweenParms().Prop("fontSize", EmphasisFontSize).Ease(EaseType.EaseOutBack)));
			sizeSequence.Append(HOTween.To(TargetLabel, EmphasisHoldTime, new TweenParms().Prop("fontSize", EmphasisFontSize).Ease(EaseType.EaseOutBack)));
			sizeSequence.Append(HOTween.To(TargetLabel, EmphasisOutTime, new TweenParms().Prop("fontSize", defaultFontSize).Ease(EaseType.EaseOutBack)));
			sizeSequence.Play();
		}
	}

	/// <summary>
	/// Kills both sequences so they stop driving the label after this object is gone.
	/// </summary>
	void OnDestroy()
	{
		if (colorSequence != null)
		{
			colorSequence.Kill();
		}
		if (sizeSequence != null)
		{
			sizeSequence.Kill();
		}
	}
}

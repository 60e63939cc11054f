using System.Collections.Generic;
using com.torvinex.wolf.config;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// One stat of a building or troop as a bar: the title, the value as a main bar measured against
/// the stat's max-level value, and an upgrade's value as a secondary bar with the gain beside the
/// value. DisplayedMainValue can be tweened, which AnimateToNextStat does to grow the main bar to
/// the upgraded value.
/// </summary>
public class StatBarSymbol : MonoBehaviour, Symbolic
{
	[SymbolInternal]
	public UILabel InternalTitleLabel;
	[SymbolInternal]
	public UILabel InternalValueLabel;
	[SymbolInternal]
	public UILabel InternalUpgradeLabel;
	[SymbolInternal]
	public UISprite InternalMainBar;
	[SymbolInternal]
	public UISprite InternalSecondaryBar;
	[SymbolInternal]
	public CustomTextTooltipAnchor InternalTooltip;
	[SymbolInternal]
	public float AnimationDuration = 0.75f;

	string title;
	float mainValue;
	float secondaryValue;
	float maxValue;

	public string Title
	{
		get { return title; }
		set
		{
			title = value;
			if (InternalTitleLabel != null) {
				InternalTitleLabel.text = value;
			}
		}
	}

	/// <summary>
	/// The value the main bar and the value label show; set through tweens while animating.
	/// </summary>
	public float DisplayedMainValue
	{
		get { return mainValue; }
		set
		{
			mainValue = value;
			Show();
		}
	}

	public float SecondaryValue
	{
		get { return secondaryValue; }
	}

	public float MaxValue
	{
		get { return maxValue; }
	}

	/// <summary>
	/// Shows value against max; the secondary value starts equal, so no gain shows.
	/// </summary>
	public void SetValue(float value, float max)
	{
		maxValue = max;
		mainValue = value;
		secondaryValue = value;
		Show();
	}

	/// <summary>
	/// Shows the value an upgrade brings; a max above zero also replaces the one bars are
	/// measured against.
	/// </summary>
	public void SetSecondaryValue(float value, float max)
	{
		if (max > 0f) {
			maxValue = max;
		}
		secondaryValue = value;
		Show();
	}

	/// <summary>
	/// The text the bar's tooltip shows under its title; an empty text shows no tooltip.
	/// </summary>
	public void SetTooltip(string text)
	{
		if (InternalTooltip != null) {
			InternalTooltip.Set(title, text);
		}
	}

	public void AnimateToNextStat()
	{
		HOTween.To(this, AnimationDuration, "DisplayedMainValue", secondaryValue);
	}

	/// <summary>
	/// Shows the stat alone, measured against its max-level value (itself when that is missing).
	/// </summary>
	public void Populate(EntityStat current, EntityStat max)
	{
		EntityStat scale = max != null ? max : current;
		Title = EntityStatDisplayUtils.GetLocalisedName(scale);
		SetValue(current != null ? current.value : 0f, scale != null ? scale.value : 0f);
		SetTooltip(string.Empty);
	}

	/// <summary>
	/// Shows the stat now and after the upgrade, both measured against its max-level value.
	/// </summary>
	public void PopulateBarsUpgrade(EntityStat current, EntityStat next, EntityStat max)
	{
		EntityStat scale = max != null ? max : (next != null ? next : current);
		Title = EntityStatDisplayUtils.GetLocalisedName(scale);
		SetValue(current != null ? current.value : 0f, scale != null ? scale.value : 0f);
		SetSecondaryValue(next != null ? next.value : 0f, 0f);
		SetTooltip(string.Empty);
	}

	/// <summary>
	/// Fills the bars in order with the template's stats; bars left over are hidden.
	/// </summary>
	public static void PopulateStats(List<StatBarSymbol> bars, EntityTemplate template, EntityStatSettings settings = null)
	{
		List<EntityStat> stats = EntityStatDisplayUtils.GenerateStats(template, settings);
		List<EntityStat> maxStats = EntityStatDisplayUtils.GenerateStats(EntityConfigUtils.FindMaxLevel(template), settings);
		for (int i = 0; i < bars.Count; i++) {
			StatBarSymbol bar = bars[i];
			if (bar == null) {
				continue;
			}
			EntityStat stat = i < stats.Count ? stats[i] : null;
			bar.gameObject.SetActive(stat != null);
			if (stat != null) {
				bar.Populate(stat, EntityStatDisplayUtils.FindStat(maxStats, stat.name, true));
			}
		}
	}

	/// <summary>
	/// Fills the bars in order with the template's stats and what its next level brings; a
	/// template at its top level shows its own stats as the next ones. With onlyChangedStats,
	/// stats the upgrade leaves alone get no bar. Bars left over are hidden.
	/// </summary>
	public static void PopulateUpgradeStats(List<StatBarSymbol> bars, EntityTemplate template, EntityStatSettings settings = null, bool onlyChangedStats = false)
	{
		EntityTemplate next = EntityConfigUtils.FindNextLevel(template);
		if (next == null) {
			next = template;
		}
		List<EntityStat> stats = EntityStatDisplayUtils.GenerateStats(template, settings);
		List<EntityStat> nextStats = EntityStatDisplayUtils.GenerateStats(next, settings);
		List<EntityStat> maxStats = EntityStatDisplayUtils.GenerateStats(EntityConfigUtils.FindMaxLevel(template), settings);
		if (onlyChangedStats) {
			List<string> changed = EntityStatDisplayUtils.GetChangedStatNames(stats, nextStats);
			maxStats = maxStats.FindAll(s => changed.Contains(s.name));
		}
		for (int i = 0; i < bars.Count; i++) {
			StatBarSymbol bar = bars[i];
			if (bar == null) {
				continue;
			}
			EntityStat max = i < maxStats.Count ? maxStats[i] : null;
			bar.gameObject.SetActive(max != null);
			if (max != null) {
				bar.PopulateBarsUpgrade(EntityStatDisplayUtils.FindStat(stats, max.name, true), EntityStatDisplayUtils.FindStat(nextStats, max.name, true), max);
			}
		}
	}

	void Show()
	{
		if (InternalMainBar != null) {
			InternalMainBar.fillAmount = maxValue > 0f ? mainValue / maxValue : 0f;
		}
		if (InternalSecondaryBar != null) {
			InternalSecondaryBar.fillAmount = maxValue > 0f ? secondaryValue / maxValue : 0f;
		}
		if (InternalValueLabel != null) {
			InternalValueLabel.text = FormatValue(mainValue);
		}
		if (InternalUpgradeLabel != null) {
			bool gain = secondaryValue > mainValue;
			InternalUpgradeLabel.gameObject.SetActive(gain);
			if (gain) {
				InternalUpgradeLabel.text = "+" + FormatValue(secondaryValue - mainValue);
			}
		}
	}

	/// <summary>
	/// Whole values show with thousands separators, others with one decimal.
	/// </summary>
	static string FormatValue(float value)
	{
		return StringUtils.AddCommasToNumber(value, Mathf.Approximately(value, Mathf.Round(value)) ? 0 : 1);
	}
}

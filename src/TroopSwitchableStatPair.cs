using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// One stat of a troop in its detail view: the name, the value at the troop's level and the
/// value at the top level of its path. A tap switches the value shown between the two when the
/// view has only one value label.
/// </summary>
public class TroopSwitchableStatPair : MonoBehaviour
{
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel valueLabel;
	[SerializeField]
	private UILabel maxValueLabel;
	[SerializeField]
	private StatBarSymbol bar;

	public EntityStatWithMinMax Stat { get; private set; }

	public bool ShowingMax { get; private set; }

	public void Setup(EntityStatWithMinMax stat)
	{
		Stat = stat;
		ShowingMax = false;
		Show();
	}

	public void Switch()
	{
		ShowingMax = !ShowingMax;
		Show();
	}

	void OnClick()
	{
		if (maxValueLabel == null)
		{
			Switch();
		}
	}

	private void Show()
	{
		EntityStat current = Stat != null ? Stat.current : null;
		EntityStat max = Stat != null && Stat.max != null ? Stat.max : current;
		if (nameLabel != null)
		{
			nameLabel.text = current != null ? EntityStatDisplayUtils.GetLocalisedName(current) : string.Empty;
		}
		if (valueLabel != null)
		{
			valueLabel.text = FormatValue(ShowingMax && maxValueLabel == null ? max : current);
		}
		if (maxValueLabel != null)
		{
			maxValueLabel.text = FormatValue(max);
		}
		if (bar != null)
		{
			bar.Populate(current, max);
		}
	}

	/// <summary>
	/// Whole values with thousands separators, others with one decimal; seconds get their unit.
	/// </summary>
	private static string FormatValue(EntityStat stat)
	{
		if (stat == null)
		{
			return string.Empty;
		}
		string value = StringUtils.AddCommasToNumber(stat.value, Mathf.Approximately(stat.value, Mathf.Round(stat.value)) ? 0 : 1);
		return stat.type == EntityStatType.Seconds ? Lang.Tran("time-seconds-short", "seconds", value, "[seconds]s") : value;
	}
}

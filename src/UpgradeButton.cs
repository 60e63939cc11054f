using System;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// The button that upgrades a building or troop. While nothing is upgrading it shows the cost of
/// the next level; while an upgrade runs it counts down and offers to skip the rest for premium
/// currency, or to finish for free once the time is up. Clicks reach MultiButton.Clicked.
/// </summary>
public class UpgradeButton : MonoBehaviour
{
	public MultiCostButton MultiButton;

	[SerializeField]
	private UILabel levelLabel;
	[SerializeField]
	private Countdown countdown;
	[SerializeField]
	private GameObject upgradableRoot;
	[SerializeField]
	private GameObject upgradingRoot;

	private DateTime? finishTime;
	private int shownSkipCost = -1;

	public bool IsUpgrading
	{
		get { return finishTime != null; }
	}

	public void SetUpgradable(Resource[] costs, int level)
	{
		finishTime = null;
		shownSkipCost = -1;
		GameObjectUtils.SetActiveIfExists(upgradableRoot, true);
		GameObjectUtils.SetActiveIfExists(upgradingRoot, false);
		if (MultiButton != null)
		{
			MultiButton.SetupCosts(costs);
			MultiButton.SetText(Lang.Tran("button-upgrade", "Upgrade"));
		}
		if (levelLabel != null)
		{
			levelLabel.text = Lang.Tran("level-n-short", "Level", level.ToString(), "Lv [Level]");
		}
	}

	public void SetUpgrading(DateTime finishServerTime)
	{
		finishTime = finishServerTime;
		shownSkipCost = -1;
		GameObjectUtils.SetActiveIfExists(upgradableRoot, false);
		GameObjectUtils.SetActiveIfExists(upgradingRoot, true);
		if (countdown != null)
		{
			countdown.SetTargetTime(finishServerTime);
		}
		ShowSkipCost();
	}

	/// <summary>
	/// Shows the building's work when it has some, else the cost of its next level; a building at
	/// its top level hides the button. Animated, the button pops as it changes.
	/// </summary>
	public void UpdateForBuilding(EntityBuilding building, bool animated)
	{
		BuildingTemplate next = building != null ? building.FindNextLevel() : null;
		bool working = building != null && building.WorkInProgress;
		gameObject.SetActive(working || next != null);
		if (working)
		{
			SetUpgrading(building.WorkStartTime + building.WorkDuration);
		}
		else if (next != null)
		{
			SetUpgradable(next.costs, next.level);
		}
		if (animated && gameObject.activeSelf)
		{
			transform.localScale = new Vector3(1.2f, 1.2f, 1f);
			TweenScale.Begin(gameObject, 0.2f, Vector3.one);
		}
	}

	void Update()
	{
		if (finishTime != null)
		{
			ShowSkipCost();
		}
	}

	/// <summary>
	/// Redraws only when the price changes: a premium price to skip, or nothing to pay once the
	/// time is up.
	/// </summary>
	private void ShowSkipCost()
	{
		int cost = TimeCost.GetCostForTime(finishTime.Value - ServerTime.Instance.GetCurrentTime());
		if (cost == shownSkipCost || MultiButton == null)
		{
			return;
		}
		shownSkipCost = cost;
		if (cost > 0)
		{
			MultiButton.SetupCosts(new[] { ConfigUtils.CreateResource(ResourceType.Premium, cost) });
			MultiButton.SetText(Lang.Tran("button-skip", "Skip"));
		}
		else
		{
			MultiButton.SetupCosts(null);
			MultiButton.SetText(Lang.Tran("button-finish", "Finish"));
		}
	}
}

using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

/// <summary>
/// Upgrades a troop's technique with spark chunks: the player puts chunks into the holders, sees
/// the level they lead to and what the steps cost, and confirms. Each chunk is one step; a step
/// that completes the steps of the next level raises the technique a level.
/// </summary>
public class TechniqueUpgradeDialog : BaseDialog
{
	[SerializeField]
	private TechniqueUpgradeSparkSelect sparkSelect;
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel levelLabel;
	[SerializeField]
	private UILabel resultLevelLabel;
	[SerializeField]
	private ResourceAmountSymbol costAmount;
	[SerializeField]
	private ButtonSymbol upgradeButton;

	private TroopLevelTO troopLevel;
	private CharacterDialog parentDialog;
	private List<TroopUpgradePath> selected = new List<TroopUpgradePath>();

	public TroopLevelTO TroopLevel { get { return troopLevel; } }

	public static TechniqueUpgradeDialog Show(TroopLevelTO troopLevel, CharacterDialog parentDialog)
	{
		var asset = Config.Shared.uiConfig.techniqueUpgradeDialog ?? Config.SharedBaked.uiConfig.techniqueUpgradeDialog;
		var dialog = RootUI.AddDialogPrefab<TechniqueUpgradeDialog>(ResourceLoader.Instance.Load(asset));
		if (dialog != null)
		{
			dialog.troopLevel = troopLevel;
			dialog.parentDialog = parentDialog;
		}
		return dialog;
	}

	protected override void Start()
	{
		base.Start();

		if (sparkSelect != null)
		{
			sparkSelect.OnSparkChanged += HandleSparkChanged;
			sparkSelect.OnConfirm += HandleUpgrade;
			sparkSelect.SetUp();
		}
		if (upgradeButton != null)
		{
			upgradeButton.ResetOnClick(button => HandleUpgrade());
		}
		Refresh();
	}

	private void HandleSparkChanged(List<TroopUpgradePath> sparks)
	{
		selected = sparks;
		Refresh();
	}

	/// <summary>
	/// Spends the chunks in the holders once the player can pay their steps, buying what is
	/// missing when the costs allow it.
	/// </summary>
	public void HandleUpgrade()
	{
		if (troopLevel == null || selected.Count == 0)
		{
			return;
		}
		var sparks = new List<TroopUpgradePath>(selected);
		Requirements.Eval(ResourcePredicate.Create(GetCosts(sparks.Count))).Act(result =>
		{
			if (result.Success)
			{
				var command = comms.UpgradeTechniqueCommand.CreateAndEnqueue(troopLevel, sparks);
				StartCoroutine(RefreshWhenApplied(command));
			}
		});
	}

	private IEnumerator RefreshWhenApplied(comms.UpgradeTechniqueCommand command)
	{
		while (command.Request == null)
		{
			yield return null;
		}
		if (sparkSelect != null)
		{
			sparkSelect.OnUpgradeComplete();
		}
		Refresh();
	}

	private void Refresh()
	{
		TechniqueTemplate technique = troopLevel != null ? EntityConfigUtils.GetTechnique(TroopUtils.GetTemplate(troopLevel)) : null;
		if (technique == null)
		{
			return;
		}
		int maxLevel = EntityConfigUtils.GetMaxLevelNumber(technique);
		if (nameLabel != null)
		{
			nameLabel.text = Lang.Tran(technique.name);
		}
		if (levelLabel != null)
		{
			levelLabel.text = Lang.Tran("technique-level-of-max", new Dictionary<string, string>()
			{
				{ "current", troopLevel.techniqueLevel.ToString() },
				{ "max", maxLevel.ToString() },
			}, "Level [current] / [max]");
		}
		int resultLevel;
		List<Resource> costs = GetCosts(selected.Count, out resultLevel);
		if (resultLevelLabel != null)
		{
			resultLevelLabel.text = resultLevel.ToString();
		}
		if (costAmount != null)
		{
			costAmount.gameObject.SetActive(costs.Count > 0);
			if (costs.Count > 0)
			{
				costAmount.SetCost(costs[0]);
			}
		}
		if (upgradeButton != null)
		{
			upgradeButton.Enabled = selected.Count > 0;
		}
	}

	private List<Resource> GetCosts(int steps)
	{
		int resultLevel;
		return GetCosts(steps, out resultLevel);
	}

	/// <summary>
	/// The costs of the next steps of the troop's technique, one entry per resource type, and the
	/// level they reach; steps past the last level cost nothing.
	/// </summary>
	private List<Resource> GetCosts(int steps, out int resultLevel)
	{
		var costs = new List<Resource>();
		resultLevel = troopLevel != null ? troopLevel.techniqueLevel : 0;
		TechniqueTemplate technique = troopLevel != null ? EntityConfigUtils.GetTechnique(TroopUtils.GetTemplate(troopLevel)) : null;
		if (technique == null)
		{
			return costs;
		}
		int step = troopLevel.techniqueStep;
		for (int i = 0; i < steps; i++)
		{
			TechniqueLevelTemplate next = EntityConfigUtils.GetNextTechniqueLevel(EntityConfigUtils.GetTechniqueLevelTemplate(technique, resultLevel), technique);
			if (next == null)
			{
				break;
			}
			step++;
			if (step >= next.stepsToReach)
			{
				step = 0;
				resultLevel = next.level;
			}
			foreach (Resource cost in next.costsPerStep)
			{
				Resource total = costs.Find(c => c.type == cost.type);
				if (total == null)
				{
					costs.Add(ConfigUtils.CreateResource(cost.type, cost.amount));
				}
				else
				{
					total.amount += cost.amount;
				}
			}
		}
		return costs;
	}

	protected override void OnDestroy()
	{
		if (sparkSelect != null)
		{
			sparkSelect.OnSparkChanged -= HandleSparkChanged;
			sparkSelect.OnConfirm -= HandleUpgrade;
		}
		parentDialog = null;
		base.OnDestroy();
	}
}

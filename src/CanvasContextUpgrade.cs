/*
 * Provides the shared upgrade panel for a selected building, which the other building panels
 * extend. Populate fills the level labels, the description, the stat bars and a stats tooltip
 * comparing this level with the next. It then sets up the upgrade button, its requirements, the
 * variant nodes and the upgrade time. The button handler either pays to skip running work,
 * finishes work that is already due, starts an upgrade, or clears a removable obstacle. prevEntity
 * remembers the last building shown, so the button animates only for that same building or its
 * replacement; End clears it.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class CanvasContextUpgrade : CanvasContextBase
{
	public UILabel ItemLevelLabel;
	public UILabel NextLevelLabel;
	public UILabel ItemDescLabel;
	public UILabel TimeToComplete;
	public UpgradeButton UpgradeButton;
	public List<StatBarSymbol> StatBars;
	public CustomTextTooltipAnchor StatsTooltip;

	[Header("Variant")]
	public GameObject[] VariantNodes;
	public VariantInfo VariantInfo;
	public ButtonSymbol SwitchVariantButton;

	private void Start()
	{
		if(UpgradeButton)
		{
			// Clicks are routed through the virtual handler, so subclasses that override
			// UpgradeButtonClicked receive them.
			UpgradeButton.MultiButton.Clicked += (btn) => {
				UpgradeButtonClicked();
			};
		}
	}

	public override void Populate(TileEntity entity)
	{
		base.Populate(entity);
		
		int buildingLevel = buildingTemplate.level;

		int nextLevel = buildingTemplate.level + 1;
		bool beingBuilt = entity.Building.BeingBuilt;

		if(NextLevelLabel)
		{
			// Example: a building under construction to level 3 shows level 2 as current and 3 as
			// next. A level-3 building with no further level gets nextLevel 0, which hides the
			// next label. These adjustments happen only when NextLevelLabel is assigned.
			if(beingBuilt)
			{
				//they constructing now, so show the current one
				nextLevel = buildingLevel;
				buildingLevel--;
			}
			else
			{
				var nextLevelBuilding = EntityConfigUtils.FindNextLevel(buildingTemplate);
				if(nextLevelBuilding == null)
				{
					nextLevel = 0;
				}
			}
		}

		PopulateUtil.Populate(ItemLevelLabel, EntityConfigUtils.GetLevelString(buildingLevel));

		if(NextLevelLabel)
		{
			if(nextLevel > 0)
			{
				NextLevelLabel.gameObject.SetActive(true);
				NextLevelLabel.text = EntityConfigUtils.GetLevelString(nextLevel);
			}
			else
			{
				NextLevelLabel.gameObject.SetActive(false);
			}
		}

		PopulateUtil.Populate(ItemDescLabel, EntityConfigUtils.GetDesc(buildingTemplate, entity.VariantName));

		if(StatBars != null)
		{
			EntityStatSettings stat = new EntityStatSettings();
			stat.SubstatDisplay = EntityStatSettings.SubStateDisplayType.ToolTip;
			stat.Entity = entity;

			// During construction the bars show only the template's own stats; otherwise they show
			// the change to the next level.
			if(beingBuilt)
			{
				//he is building, show this now
				StatBarSymbol.PopulateStats(StatBars, buildingTemplate, stat);
			}
			else
			{
				StatBarSymbol.PopulateUpgradeStats(StatBars, buildingTemplate, stat);
			}
		}

		if(StatsTooltip)
		{
			// The tooltip prefab is loaded from config on first use and kept on the anchor for
			// later calls.
			if(StatsTooltip.ToolTipPrefab == null)
			{
				GameObject goTooltip = ResourceLoader.Instance.Load<GameObject>(Config.UIConfig.statTooltipPrefab);
				if(goTooltip)
					StatsTooltip.ToolTipPrefab = goTooltip.GetComponent<Tooltip>();
			}

			EntityStatSettings statSettings = new EntityStatSettings();
			statSettings.Entity = entity;
			string statsString;
			List<EntityStat> currentStats = EntityStatDisplayUtils.GenerateStats(buildingTemplate, statSettings);
			EntityStatDisplayUtils.UnrollSubStats(currentStats);
			if(beingBuilt)
			{
				statsString = EntityStatDisplayUtils.CombinedStatsString(currentStats);
			}
			else
			{
				BuildingTemplate nextLevelBuilding = EntityConfigUtils.FindNextLevel(buildingTemplate);
				List<EntityStat> combined = EntityStatDisplayUtils.GenerateStats(nextLevelBuilding, statSettings);
				EntityStatDisplayUtils.UnrollSubStats(combined);
				statsString = EntityStatDisplayUtils.CombinedStatsString(currentStats, combined);
			}

			StatsTooltip.Set(Lang.Tran("stats-stats", "Stats"), statsString);
		}
		// Animation is requested only when the panel is shown again for the same entity, or for
		// the entity that replaced it.
		UpdateUpgradeButton(prevEntity != null && (prevEntity == entity || prevEntity.Building.ReplacedBy == entity));

		UpdateVariantUI();
		UpdateUpgradeTime();

		// Stored after the button update so that the comparison above sees the previously shown
		// entity.
		prevEntity = entity;

		if(UpgradeButton != null)
		{
			RequirementSymbol requirement = UpgradeButton.GetComponent<RequirementSymbol>();
			if(requirement != null && CurrentEntity != null)
			{
				EntityBuilding b = CurrentEntity.Building;
				if(b != null)
				{
					// The requirement shown is the next level's predicate when one exists. A
					// removable obstacle uses its own template's predicate, and anything else gets
					// an always-failing "max level" predicate. Running work clears the
					// requirements.
					if(!b.WorkInProgress)
					{
						BuildingTemplate upgrade = b.FindNextLevel();
						if(upgrade != null)
						{
							RequirementContext reqContext = new RequirementContext(Session.Instance.Profile, upgrade);
							BasePredicate pred = Requirements.GetBuildingPredicate(upgrade, reqContext.Profile, true);
							requirement.SetRequirements(pred, true, true);
						}
						else
						{
							if(b.IsRemovableObstacle())
							{
								RequirementContext reqContext = new RequirementContext(Session.Instance.Profile, buildingTemplate);
								BasePredicate pred = Requirements.GetBuildingPredicate(buildingTemplate, reqContext.Profile, true);
								requirement.SetRequirements(pred, true, true);
							}
							else
							{
								FalseDummyPredicate pred = new FalseDummyPredicate(Lang.Tran("upgrade-maxlevel", "Max level"));
								requirement.SetRequirements(pred, true, true);
							}
						}
					}
					else
					{
						requirement.ResetRequirements();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Runs every frame so the time label follows the building's state; subclasses override it and
	/// call this base.
	/// </summary>
	protected virtual void Update()
	{
		//Make it easy for all to update the upgrade time
		if(CurrentEntity != null)
		{
			UpdateUpgradeTime();
		}
	}

	private TileEntity prevEntity;

	//animate the button change only if we're upgrading the same building
	private void UpdateUpgradeButton(bool animated)
	{
		if(UpgradeButton != null && CurrentEntity != null)
		{
			UpgradeButton.UpdateForBuilding(CurrentEntity.Building, animated);
		}
	}

	private void UpdateUpgradeTime()
	{
		if(TimeToComplete && CurrentEntity != null)
		{
			int time = 0;
			string key;

			EntityBuilding b = CurrentEntity.Building;

			// While work runs, time stays 0 and the label is cleared. Otherwise the label shows
			// the next level's upgradeSecs, for example 3600 as a friendly span, or nothing at max
			// level.
			if(b.WorkInProgress)
			{
				key = "timeLeftToUpgrade";
				time = 0;
			}
			else
			{
				key = "timeToUpgrade";

				var upgradeTemplate = b.FindNextLevel();
				if(upgradeTemplate != null)
				{
					time = upgradeTemplate.upgradeSecs;
				}
			}

			if(time > 0)
			{
				TimeToComplete.text = Lang.Tran(key, new Dictionary<string, string>() {{"time", DateUtils.CreateFriendlyTimeSpanString(time)}});
			}
			else
			{
				TimeToComplete.text = string.Empty;
			}
		}
	}

	private void UpdateVariantUI()
	{
		// Variant nodes are shown only when the template lists at least one variant.
		bool hasVariant = CurrentEntity != null && CurrentEntity.TemplateAsBuilding != null && CurrentEntity.TemplateAsBuilding.variants.Length > 0;
		GameObjectUtils.SetAllActive(hasVariant, VariantNodes);
		if(hasVariant && this.VariantInfo != null)
		{
			this.VariantInfo.Setup(CurrentEntity.Variant);
		}
	}

	#region Button Callbacks

	public virtual void UpgradeButtonClicked()
	{
		// Ignores clicks when there is no building or the building has already been removed.
		if(CurrentEntity == null || CurrentEntity.IsRemoved) return;

		WorldView.Current.Camera.StopZooming();

		EntityBuilding building = CurrentEntity.Building;

		Logger.InfoCh("UI", "Upgrade button clicked upgrading = " + building.WorkInProgress);

		if(building.WorkInProgress)
		{
			//not instant
			if(building.GetTimeRemainingToFinish().TotalSeconds > 0)
			{
				var cost = ConfigUtils.CreateResource(ResourceType.Premium, building.GetSkipWorkCost());
				Requirements.Act(cost, (result) => {
					if(result.Success)
					{
						new comms.PayToSkipBuildingWorkCommand(building).StartSequence();
						UpdateUpgradeButton(false);
						End();
					}
					else if(result.Cancelled)
					{
						Logger.InfoCh("UI", "Failed requirements for " + JsonFx.Json.JsonWriter.Serialize(cost));
						return;	//no need to dismiss
					}
					else
					{
						End();
					}
				});
			}
			else //instant
			{
				// Work whose time has already run out is finished directly, without cost.
				new comms.FinishBuildingWorkCommand(building).StartSequence();
				
				UpdateUpgradeButton(false);
				End();
			}
		}
		else
		{
			var upgrade = building.FindNextLevel();

			if(upgrade != null)
			{
				// On success the upgrade is enqueued and the button animates while the panel stays
				// open; a failure that was not a cancellation closes the panel.
				Requirements.Act(upgrade, (result) => {
					if(result.Success)
					{
						comms.StartUpgradeBuildingCommand.CreateAndEnqueue(building, upgrade);
						UpdateUpgradeButton(true);
					}
					else if(!result.Cancelled)
					{
						End();
					}
				});
			}
			else
			{
				//this building needs to be removed for the map to continue. the region this building is in will now remove it and make the place buildable
				//once the premium currency for removing the building is paid for
				if(building.IsRemovableObstacle())
				{
					Requirements.Act(building.TemplateAsBuilding, (result) => {
						if(result.Success)
						{
							comms.StartUpgradeBuildingCommand.CreateAndEnqueue(building, null);
							UpdateUpgradeButton(true);
						}
						else if(!result.Cancelled)
						{
							End();
						}
					});
				}
			}
		}
	}

	public void SwitchVariantButtonClicked()
	{
		if(CurrentEntity != null && CurrentEntity.Building != null)
		{
			VariantSelectionDialog dlg = VariantSelectionDialog.Show(CurrentEntity.Building);
			dlg.Closed += (obj) => {
				//so that the purchase after variant confirm updates the panel
				Populate(CurrentEntity);
			};
		}
	}

	#endregion
	
	protected override void End()
	{
		// Cleared so that the first Populate after closing does not animate the upgrade button.
		prevEntity = null;
		base.End ();
	}
}

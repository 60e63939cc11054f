/*
 * Shows one workshop upgrade slot in one of three states: locked with an unlock cost, empty and
 * accepting a dropped troop, or upgrading with a countdown and skip or claim buttons. After a
 * drop, a ready state adds a button that starts the upgrade. Setup picks the first state from the
 * server slot; after that, handlers for slot unlock, upgrade start and upgrade finish switch
 * states for the matching index. Button handlers enqueue unlock, start, skip or finish commands.
 * The droppable flag, set by each state, gates both CanAccept and the hover glow.
 */
using UnityEngine;
using System.Linq;

using com.torvinex.wolf.config;
using com.torvinex.wolf.model;


public class WorkshopUpgradeSlot : BaseTroopSlot
{
	[SerializeField] private UILabel slotStatus;
	[SerializeField] private Countdown slotStatusCountdown;
	[SerializeField] private GameObject lockedObject;
	[SerializeField] private GameObject emptyObject;
	[SerializeField] private ButtonSymbol basicButton;
	[SerializeField] private ButtonSymbol costButton;
	[SerializeField] private ResourceAmountSymbol costResource;
	[SerializeField] private UIWidget hoverGlower;

	private bool slotLocked = true;
	private int slotIndex = 0;
	/// <summary>
	/// True only in the empty state; read by CanAccept and SetHovering.
	/// </summary>
	private bool droppable = false;
	/// <summary>
	/// Kept for HandleUnlockSlot, which runs later from the cost button.
	/// </summary>
	private Resource unlockCost;
	/// <summary>
	/// Set by SetHovering and eased into hoverGlower's alpha by Update.
	/// </summary>
	private bool acceptableHover = false;

	void Start()
	{
		// Removing first keeps handlers from being attached twice if they were already subscribed.
		DisconnectListeners();
		ConnectListeners();

		NGUITools.AddMissingComponent<UIDragDropContainer>(gameObject);
	}

	/// <summary>
	/// A null slot means locked, a slot with no troopId means empty, and anything else means
	/// upgrading. Clamps close only for the upgrading state. Here SetClamps gets false as its
	/// second argument, while the event handlers pass true.
	/// </summary>
	public void Setup(int index, WorkshopSlotTO slot, Resource unlockCost, bool previousUnlocked)
	{
		slotIndex = index;
		slotLocked = (slot == null);
		this.unlockCost = unlockCost;
		if (slotLocked)
		{
			SetupSlotLocked(unlockCost, previousUnlocked);
			if (clampsController)
			{
				clampsController.SetClamps(false, false);
			}
		}
		else if (string.IsNullOrEmpty(slot.troopId))
		{
			SetupSlotEmpty();
			if (clampsController)
			{
				clampsController.SetClamps(false, false);
			}
		}
		else
		{
			SetupTroopUpgrading(slot);
			if (clampsController)
			{
				clampsController.SetClamps(true, false);
			}
		}
	}

	void ConnectListeners()
	{
		var troops = Session.Instance.Profile.Troops;
		troops.WorkshopSlotUnlocked += HandleSlotUnlocked;
		troops.UpgradeStarted += HandleUpgradeStarted;
		troops.UpgradeFinished += HandleUpgradeFinished;
	}

	void DisconnectListeners()
	{
		var troops = Session.Instance.Profile.Troops;
		troops.WorkshopSlotUnlocked -= HandleSlotUnlocked;
		troops.UpgradeStarted -= HandleUpgradeStarted;
		troops.UpgradeFinished -= HandleUpgradeFinished;
	}

	void OnDestroy()
	{
		if (Session.HasProfile)
		{
			DisconnectListeners();
		}
	}

	/// <summary>
	/// Unlocking index n opens this slot when its index is n. When its index is n+1, it reveals
	/// this slot's unlock cost, since a locked slot shows that cost only once the slot before it is
	/// unlocked.
	/// </summary>
	void HandleSlotUnlocked(int index)
	{
		// False for a destroyed Unity object whose handler is still subscribed.
		if (this)
		{
			if (index == slotIndex)
			{
				slotLocked = false;
				SetupSlotEmpty();
				if (clampsController)
				{
					clampsController.SetClamps(false, true);
				}
			}
			else if (index == (slotIndex - 1))
			{
				GameObjectUtils.SetActiveIfExists(costButton, true);
				GameObjectUtils.SetActiveIfExists(costResource, true);
			}
		}
	}

	void HandleUpgradeStarted(int slotIndex, TroopLevelTO troopLevel)
	{
		// The parameter shadows the field, so this.slotIndex is the slot's own index; the server
		// slot list is then read at that same index.
		if (this && slotIndex == this.slotIndex)
		{
			var troops = Session.Instance.Profile.Troops;
			SetupTroopUpgrading(troops.GetUpgradeSlots()[slotIndex]);
			if (clampsController)
			{
				clampsController.SetClamps(true, true);
			}
		}
	}

	void HandleUpgradeFinished(int slotIndex, TroopLevelTO troopLevel)
	{
		if (this && slotIndex == this.slotIndex)
		{
			SetupSlotEmpty();
			if (clampsController)
			{
				clampsController.SetClamps(false, true);
			}
		}
	}

	/// <summary>
	/// The unlock button and cost show only when the previous slot is unlocked. A missing or zero
	/// cost unlocks at once: HandleUnlockSlot requests the unlock and HandleSlotUnlocked switches
	/// this slot to empty locally.
	/// </summary>
	void SetupSlotLocked(Resource unlockCost, bool previousUnlocked)
	{
		GameObjectUtils.SetActiveIfExists(slotStatusCountdown, false);
		PopulateUtil.Activate(slotStatus, Lang.Tran("workshop-slot-locked", "Locked"));
		GameObjectUtils.SetActiveIfExists(emptyObject, false);
		GameObjectUtils.SetActiveIfExists(basicButton, false);
		GameObjectUtils.SetActiveIfExists(lockedObject, true);
		GameObjectUtils.SetActiveIfExists(costButton, previousUnlocked);
		GameObjectUtils.SetActiveIfExists(costResource, previousUnlocked);
		if (unlockCost != null)
		{
			costButton.SetText(Lang.Tran("button-unlock", "Unlock"));
			costButton.ResetOnClick(HandleUnlockSlot);
			costResource.SetCost(unlockCost);
		}
		else
		{
			Logger.Error(-1, "No unlock cost for locked button!");
		}
		droppable = false;
		if (unlockCost == null || unlockCost.amount == 0)
		{
			HandleUnlockSlot(null);
			HandleSlotUnlocked(slotIndex);
		}
	}

	void SetupSlotEmpty()
	{
		GameObjectUtils.SetActiveIfExists(slotStatusCountdown, false);
		PopulateUtil.Activate(slotStatus, Lang.Tran("workshop-slot-empty", "Unused"));
		GameObjectUtils.SetActiveIfExists(lockedObject, false);
		GameObjectUtils.SetActiveIfExists(basicButton, false);
		GameObjectUtils.SetActiveIfExists(costButton, false);
		GameObjectUtils.SetActiveIfExists(costResource, false);
		GameObjectUtils.SetActiveIfExists(emptyObject, true);
		droppable = true;
	}

	void SetupTroopUpgrading(WorkshopSlotTO slot)
	{
		GameObjectUtils.SetActiveIfExists(slotStatus, false);
		GameObjectUtils.SetActiveIfExists(lockedObject, false);
		GameObjectUtils.SetActiveIfExists(emptyObject, false);
		var troopLevel = Session.Instance.Profile.Troops.GetTroopLevelByTroopId(slot.troopId, true, true);
		GameObjectUtils.SetActiveIfExists(slotStatusCountdown, true);
		if (slotStatusCountdown != null)
		{
			slotStatusCountdown.SetTargetTime(TroopUtils.GetUpgradingFinishTime(troopLevel));
		}
		if (troopLevel != null)
		{
			UpdateFinishButtons(troopLevel);
		}
		droppable = false;
	}

	/// <summary>
	/// Accepts only in the empty state and only a template with a troop stage. TroopDropped passes
	/// the next level's template here, not the dropped one.
	/// </summary>
	public override bool CanAccept(TroopTemplate targetTemplate)
	{
		return (droppable && targetTemplate != null && targetTemplate.troopStage != null);
	}

	/// <summary>
	/// Checks the template one level above the dropped troop. If it is accepted, the slot shows
	/// Ready and a start button labelled with the stage time; for example, upgradeTimeSeconds 3600
	/// gives a one-hour span. The cost button is used when any next-level cost is nonzero and shows
	/// the first such cost; otherwise the plain button starts the upgrade.
	/// </summary>
	public override bool TroopDropped(TroopTemplate incomingTroop, bool instantly)
	{
		var upgradePath = incomingTroop.troopUpgradePath;
		var next = TroopUtils.GetTroopLevel(upgradePath, incomingTroop.level + 1);
		if (CanAccept(next))
		{
			SetTroop(incomingTroop, !instantly);
			GameObjectUtils.SetActiveIfExists(slotStatusCountdown, false);
			PopulateUtil.Activate(slotStatus, Lang.Tran("workshop-slot-ready", "Ready"));
			GameObjectUtils.SetActiveIfExists(lockedObject, false);
			GameObjectUtils.SetActiveIfExists(emptyObject, false);

			GameObjectUtils.SetActiveIfExists(basicButton, false);
			GameObjectUtils.SetActiveIfExists(costButton, false);
			GameObjectUtils.SetActiveIfExists(costResource, false);

			var stage = next.troopStage;
			if (next.costs.Length > 0 && next.costs.Any(ConfigUtils.HasCost))
			{
				GameObjectUtils.SetActiveIfExists(costButton, true);
				GameObjectUtils.SetActiveIfExists(costResource, true);
				costButton.SetText(DateUtils.CreateShortTimeSpanString(System.TimeSpan.FromSeconds(stage.upgradeTimeSeconds), ""));
				costButton.ResetOnClick(HandleStartUpgrade);
				costResource.SetCost(next.costs.First(ConfigUtils.HasCost));
			}
			else
			{
				GameObjectUtils.SetActiveIfExists(basicButton, true);
				basicButton.SetText(DateUtils.CreateShortTimeSpanString(System.TimeSpan.FromSeconds(stage.upgradeTimeSeconds), ""));
				basicButton.ResetOnClick(HandleStartUpgrade);
			}
			if (clampsController)
			{
				clampsController.SetClamps(true, true);
			}

			return true;
		}
		return false;
	}

	public override void SetHovering(TroopTemplate troop)
	{
		// Glows only when the slot is empty and the hovered troop has a stage upgrade available;
		// passing null clears it.
		acceptableHover = (droppable && troop != null && TroopUtils.IsStageUpgradeAvailable(troop));
	}

	/// <summary>
	/// Moves alpha a quarter of the remaining distance each frame and snaps it at the ends. Rising
	/// from 0 gives 0.25, 0.4375, 0.578…, and it becomes exactly 1 once above 0.99; fading works
	/// the same way toward 0.
	/// </summary>
	void Update()
	{
		if (hoverGlower)
		{
			var alpha = hoverGlower.alpha;
			if (acceptableHover && alpha < 1f)
			{
				alpha += (1 - alpha) * 0.25f;
				if (alpha > 0.99f)
				{
					alpha = 1f;
				}
				hoverGlower.alpha = alpha;
			}
			else if (!acceptableHover && alpha > 0f)
			{
				alpha -= alpha * 0.25f;
				if (alpha < 0.01f)
				{
					alpha = 0f;
				}
				hoverGlower.alpha = alpha;
			}
		}
	}

	/// <summary>
	/// Remaining time is the stage duration minus the time since the server start timestamp. For
	/// example, a 600-second stage started 450 seconds ago leaves 150 seconds, which TimeCost turns
	/// into a premium price. A positive price shows a paid Skip; a zero price shows a free skip
	/// while time remains, and Claim once remaining is at or below zero.
	/// </summary>
	void UpdateFinishButtons(TroopLevelTO troopLevel)
	{
		GameObjectUtils.SetActiveIfExists(basicButton, false);
		GameObjectUtils.SetActiveIfExists(costButton, false);
		GameObjectUtils.SetActiveIfExists(costResource, false);

		// we're upgrading, see if we should offer a skip; luckily all required templates
		// exist in the troop level, so no complex levels
		var troopTemplate = TroopUtils.GetTargetTemplate(troopLevel);
		if (troopTemplate != null)
		{
			var stage = troopTemplate.troopStage;
			if (stage != null)
			{
				// compute the timespan remaining, load it into the button, and store the resource amount
				var now = ServerTime.Instance.GetCurrentTime();
				var startTime = DateUtils.UnixTimeStampToDateTime(troopLevel.upgradeStageStartTime);
				var elapsed = now - startTime;
				var upgradeTimeSpan = System.TimeSpan.FromSeconds(stage.upgradeTimeSeconds);
				var remaining = upgradeTimeSpan - elapsed;
				var remainingTimeCost = TimeCost.GetCostForTime(remaining);
				if (remainingTimeCost > 0)
				{
					GameObjectUtils.SetActiveIfExists(basicButton, false);
					GameObjectUtils.SetActiveIfExists(costButton, true);
					GameObjectUtils.SetActiveIfExists(costResource, true);
					if (costButton != null)
					{
						costButton.SetText(Lang.Tran("button-skip", "Skip"));
						costButton.ResetOnClick(HandleSkipUpgrade);
					}
					if (costResource != null)
					{
						costResource.Type = ResourceType.Premium;
						costResource.SetAmount(remainingTimeCost);
					}
				}
				else
				{
					// finishing is free, so show a free skip or a free finish
					GameObjectUtils.SetActiveIfExists(costButton, false);
					GameObjectUtils.SetActiveIfExists(costResource, false);
					GameObjectUtils.SetActiveIfExists(basicButton, true);
					if (basicButton)
					{
						if (remaining > System.TimeSpan.Zero)
						{
							basicButton.SetText(Lang.Tran("skip-for-free", null));
							basicButton.ResetOnClick(HandleSkipUpgrade);
						}
						else
						{
							basicButton.SetText(Lang.Tran("button-claim", "Claim"));
							basicButton.ResetOnClick(HandleFinishUpgrade);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs the requirement check on the stored unlock cost and enqueues the unlock command only on
	/// success. The button argument is not read, so SetupSlotLocked can pass null.
	/// </summary>
	void HandleUnlockSlot(ButtonSymbol obj)
	{
		Requirements.Act(unlockCost, (RequirementActionResult requirementResult) =>
		{
			if (requirementResult.Success)
			{
				comms.UnlockWorkshopSlotCommand.CreateAndEnqueue(slotIndex);
			}
		});
	}

	void HandleStartUpgrade(ButtonSymbol obj)
	{
		// Copied into locals so the callback uses the values from the moment of the click. The
		// predicate checks the next level, but the command gets the current template.
		var currentLevel = this.TroopTemplate;
		var slotIndex = this.slotIndex;
		var nextTarget = TroopUtils.GetNextLevel(currentLevel);
		var predicate = Requirements.GetTroopPredicate(nextTarget, Session.Instance.Profile, true);
		predicate.Act(Requirements.CreateDefaultContext(), (result) => {
			if (result.Success)
			{
				comms.StartUpgradeTroopStageCommand.CreateAndEnqueue(currentLevel, slotIndex);
			}
		});
	}

	void HandleSkipUpgrade(ButtonSymbol obj)
	{
		// Looks up the troop level by the slot's current TroopTemplate id, which SetTroop
		// assigned.
		var troopLevel = Session.Instance.Profile.Troops.GetTroopLevelByTroopId(TroopTemplate.id, true, true);
		comms.PayToSkipUpgradeTroopStageCommand.StartSequence(troopLevel);
	}

	void HandleFinishUpgrade(ButtonSymbol obj)
	{
		var troopLevel = Session.Instance.Profile.Troops.GetTroopLevelByTroopId(TroopTemplate.id, true, true);
		// Like the skip path, but also passes the current server time as a long.
		comms.FinishUpgradeTroopStageCommand.StartSequence(troopLevel, ServerTime.Instance.GetCurrentTimeLong());
	}
}

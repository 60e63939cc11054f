/*
 * Groups rewards into dialog-sized collections, queues them on the player's profile, and shows
 * each collection in a dialog whose buttons claim or stash the rewards. Enqueue merges a reward
 * into an already-queued collection when RewardSharesDialog allows it. Otherwise it starts a new
 * collection, and PreloadAndEnqueue adds that collection to
 * Session.Instance.Profile.Records.QueuedRewards. EnqueueDialog runs only when that queue goes
 * from empty to one entry. It sorts the queue, shows at once the collections whose source allows
 * it, and hands the rest to the non-battle queue. Setup then picks a layout and button set, and
 * the chosen button runs the claim or stash commands before closing.
 */
using UnityEngine;
using System.Collections;
using com.torvinex.wolf.config;
using System.Collections.Generic;
using System;
using System.Linq;
using com.torvinex.wolf.commands;
using comms;

public class RewardDialog : BasicDialog
{
	/// <summary>
	/// Run only acts on Claim and Stash; None, ClaimOrStash and NoClaim send no command from Run.
	/// ClaimOrStash instead lets the player choose with two buttons.
	/// </summary>
	public enum RewardClaimMode
	{
		None = 0,
		Claim = 1,
		Stash = 2,
		ClaimOrStash = 3,
		NoClaim = 4,
	}
	/// <summary>
	/// One dialog's worth of rewards, split into RewardCount groups that each show as one entry
	/// with a count.
	/// </summary>
	public class RewardDialogCollection
	{
		internal readonly List<RewardCount> rewardCounts = new List<RewardCount>();
		/// <summary>
		/// A currency's position in this array becomes the low bits of GetSortValue.
		/// </summary>
		static ResourceType[] resourceTypeOrder = new ResourceType[]
		{
			ResourceType.Premium,
			ResourceType.Morale,
			ResourceType.ContestPoints,
			ResourceType.Onyx,
			ResourceType.Platinum,
			ResourceType.Honour,
			ResourceType.Stones,
			ResourceType.Spark,
			ResourceType.Gold,
			ResourceType.Alloy,
			ResourceType.PlayerXp,
		};

		/// <summary>
		/// Base Preload calls back at once; subclasses may call back later. The queue is only
		/// touched inside the callback, so a collection is never listed before its prefab is ready.
		/// </summary>
		public void PreloadAndEnqueue()
		{
			GameObject go = (GameObject)ResourceLoader.Instance.Load(GetDialogAsset(this));
			RewardDialog rdPrefab = go.GetComponent<RewardDialog>();
			rdPrefab.Preload(() =>
			{
				if (Session.HasProfile)
				{
					List<RewardDialogCollection> currentSession = Session.Instance.Profile.Records.QueuedRewards;
					if (!currentSession.Contains(this))
					{
						currentSession.Add(this);
						// Only the first entry triggers EnqueueDialog. Collections added while the
						// queue is non-empty wait for the pending non-battle callback, which reads
						// the same list when it runs.
						if (currentSession.Count == 1)
						{
							EnqueueDialog();
						}
					}
				}
			});
		}

		public void RunClaim()
		{
			foreach (RewardCount rc in rewardCounts)
			{
				rc.RunClaim();
			}
		}


		public void RunStash()
		{
			foreach (RewardCount rc in rewardCounts)
			{
				rc.RunStash();
			}
		}


		/// <summary>
		/// Runs each group by its own claim mode, so a mixed collection can both claim and stash.
		/// </summary>
		public void Run()
		{
			foreach (RewardCount rc in rewardCounts)
			{
				rc.Run();
			}
		}

		/// <summary>
		/// The new reward joins the first group whose first reward can aggregate with it. The
		/// claimMode argument only applies when a new group is created; a joined group keeps its
		/// mode.
		/// </summary>
		public void AddReward(RewardTO reward, RewardClaimMode? claimMode = null)
		{
			RewardCount rc = rewardCounts.Find(rcInner => ConfigUtils.CanAggregateWithSource(rcInner.rewards.First().rewardTemplate, reward.rewardTemplate));
			if (rc == null)
			{
				rewardCounts.Add(rc = new RewardCount { claimMode = claimMode != null ? claimMode.Value : GetRewardClaimMode(reward.rewardTemplate) });
			}
			rc.rewards.Add(reward);
		}

		/// <summary>
		/// Packs the first group into bits: a stash flag, then a non-currency flag, then the
		/// currency's index in resourceTypeOrder. A stashed chest gives 1&lt;&lt;2=4, +2=6,
		/// &lt;&lt;4=96, while a claimed Gold currency gives 0+IndexOf(Gold)=8. The sort is
		/// descending, so the chest comes first.
		/// </summary>
		internal int GetSortValue()
		{
			RewardCount count = rewardCounts.First();
			int sortValue = count.claimMode == RewardClaimMode.Stash ? 1 : 0;
			BaseReward reward = count.baseRewardTO;

			sortValue <<= 2;
			if (!(reward is CurrencyReward))
			{
				sortValue += 2;
			}

			sortValue <<= 4;
			if (reward is CurrencyReward)
			{
				CurrencyReward cr = reward as CurrencyReward;
				if (cr.resource != null)
				{
					sortValue += Array.IndexOf(resourceTypeOrder, cr.resource.type);
				}
			}
			return sortValue;
		}
	}

	/// <summary>
	/// Rewards that aggregate into one shown entry, sharing a single claim mode.
	/// </summary>
	internal class RewardCount
	{
		internal RewardClaimMode claimMode;
		internal List<RewardTO> rewards = new List<RewardTO>();

		public BaseReward baseRewardTO { get { return rewards.First().rewardTemplate; } }

		/// <summary>
		/// Already-claimed rewards are skipped, so running the group twice sends no second command
		/// for them.
		/// </summary>
		internal void RunClaim()
		{
			foreach (RewardTO reward in rewards)
			{
				if (!reward.claimed)
				{
					ClaimRewardCommand.CreateAndEnqueue(Session.Instance.Profile, reward);
				}
			}
		}

		internal void RunStash()
		{
			foreach (RewardTO reward in rewards)
			{
				if (!reward.claimed)
				{
					StashRewardCommand.CreateAndEnqueue(Session.Instance.Profile, reward);
				}
			}
		}
		/// <summary>
		/// Only Stash and Claim send commands; the other modes leave the rewards untouched.
		/// </summary>
		internal void Run()
		{
			if (claimMode == RewardClaimMode.Stash)
			{
				RunStash();
			}
			else if (claimMode == RewardClaimMode.Claim)
			{
				RunClaim();
			}
		}



	}
	/// <summary>
	/// Only capped or IAP-sourced stone currencies go to the stash. Chests always go there, and
	/// everything else, including currencies with no resource or no template, is claimed.
	/// </summary>
	public static RewardClaimMode GetRewardClaimMode(BaseReward reward)
	{
		//Assume Battle Boosters always Claim.
		if (reward is BattleBoosterReward)
		{
			return RewardClaimMode.Claim;
		}
		else if (reward is ChestReward)
		{
			return RewardClaimMode.Stash;
		}
		else if (reward is CurrencyReward && ((CurrencyReward)reward).resource != null)
		{
			ResourceTemplate rt = ConfigUtils.GetResourceTemplateByType(((CurrencyReward)reward).resource.type);
			if (rt != null)
			{
				//Stones are special case
				if (rt.type == ResourceType.Stones)
				{
					// Stones are stashed only when bought through IAP, even though they are not
					// capped.
					if (reward.sourceType == RewardSourceType.IAP)
					{
						return RewardClaimMode.Stash;
					}
					return RewardClaimMode.Claim;
				}
				if (rt.capped == true)
				{
					return RewardClaimMode.Stash;
				}
			}
			return RewardClaimMode.Claim;
		}
		else
		{
			return RewardClaimMode.Claim;
		}
	}

	/// <summary>
	/// Two rewards share a dialog only with equal claim mode and equal source type. Stashed rewards
	/// then always merge, while others must also aggregate.
	/// </summary>
	public static bool RewardSharesDialog(BaseReward o1, BaseReward o2)
	{
		//Don't merge spark with anything else.
		if (o1 is TroopSparkReward || o2 is TroopSparkReward) { return false; }
		if (o1 is TroopUnlockReward || o2 is TroopUnlockReward) { return false; }
		RewardClaimMode claim1 = GetRewardClaimMode(o1);
		RewardClaimMode claim2 = GetRewardClaimMode(o2);

		if (claim1 == claim2 && o1.sourceType == o2.sourceType)
		{
			if (claim1 == RewardClaimMode.Stash || ConfigUtils.CanAggregateWithSource(o1, o2))
			{
				return true;
			}
		}

		return false;
	}




	/// <summary>
	/// Builds a fresh collection with every reward set to NoClaim, so the dialog only displays them
	/// and Run sends no command. Player XP rewards are left out.
	/// </summary>
	public static void EnqueueNoClaim(IEnumerable<BaseReward> rewards, string sourceId, RewardSourceType sourceType, bool overwriteSource = false)
	{
		RewardDialogCollection reward = new RewardDialogCollection();
		bool found = false;
		foreach (BaseReward rew in rewards)
		{
			if (!(rew is PlayerXPReward))
			{
				// This writes the source onto the caller's reward objects themselves, not onto
				// copies.
				if (overwriteSource)
				{
					rew.sourceId = sourceId;
					rew.sourceType = sourceType;
				}
				reward.AddReward(new RewardTO { rewardTemplate = rew }, RewardClaimMode.NoClaim);
				found = true;
			}
		}
		// When every reward was player XP, no dialog is queued.
		if (found)
		{
			reward.PreloadAndEnqueue();
		}
	}

	/// <summary>
	/// Matches against only the first reward of each queued collection. A merged collection is
	/// already queued, so PreloadAndEnqueue does not add it again or call EnqueueDialog.
	/// </summary>
	public static void Enqueue(RewardTO reward)
	{
		List<RewardDialogCollection> rewards = Session.Instance.Profile.Records.QueuedRewards;
		RewardDialogCollection rc = rewards.Find(rcInner => RewardSharesDialog(rcInner.rewardCounts.First().rewards.First().rewardTemplate, reward.rewardTemplate)) ?? new RewardDialogCollection();
		rc.AddReward(reward);
		rc.PreloadAndEnqueue();
	}

	static void EnqueueDialog()
	{
		List<RewardDialogCollection> rewards = Session.Instance.Profile.Records.QueuedRewards;

		// b minus a sorts from highest to lowest sort value; the values stay small, so the
		// subtraction cannot overflow.
		rewards.Sort((RewardDialogCollection a, RewardDialogCollection b) =>
		{
			return (b.GetSortValue() - a.GetSortValue());
		});
		
		for (int i=0; i<rewards.Count; i++)
		{
			RewardDialogCollection rd = rewards[i];
			if (rd.rewardCounts.Count > 0)
			{
				List<RewardTO> rt = rd.rewardCounts[0].rewards;
				if (rt.Count > 0 && CanShowImmediate(rt[0]))
				{
					// Stepping i back after RemoveAt keeps the loop from skipping the entry that
					// shifts into this slot.
					rewards.RemoveAt(i);
					--i;
					Show(rd);
				}
			}
		}


		if (rewards.Count > 0)
		{
			// The callback shows whatever is in the shared list when it runs, including later
			// additions, then empties it so the next addition triggers EnqueueDialog again.
			Session.Instance.Queues.QueueNonBattle(() => { foreach (RewardDialogCollection rd in rewards) { RewardDialog.Show(rd); } rewards.Clear(); });
		}
	}

	/// <summary>
	/// Immediate display is refused during travel or scene transitions and while notifications are
	/// processing. Even then, only IAP, quest and dispatch-mission rewards qualify.
	/// </summary>
	static bool CanShowImmediate(RewardTO reward)
	{
		if (Session.Instance.Scenes.TravellingOrTransitioning) { return false; }
		if (reward == null || reward.rewardTemplate == null) { return false; }
		if (Session.Instance.Notifications != null && Session.Instance.Notifications.IsCurrentlyProcessing()) { return false; }
		switch (reward.rewardTemplate.sourceType)
		{
			case RewardSourceType.IAP:
			case RewardSourceType.Quest:
			case RewardSourceType.SrcDispatchMission:
				return true;
		}
		return false;
	}

	static UnityAsset GetDialogAsset(RewardDialogCollection reward)

	{
		return GetDialogAsset(reward.rewardCounts.First().baseRewardTO);
	}
	/// <summary>
	/// Lookup order is the special case, then the entry matching the source type, then the first
	/// configured entry. The shared reward dialog is used only when that array has no entries.
	/// </summary>
	static UnityAsset GetDialogAsset(BaseReward baseRewardTO)
	{
		UnityAsset specialCase = GetSpecialCaseAsset(baseRewardTO);
		if (specialCase != null)
		{
			return specialCase;
		}

		RewardSourceType type = baseRewardTO.sourceType;

		RewardDialogByType rdType = Array.Find<RewardDialogByType>(Config.Shared.uiConfig.rewardDialogsByType, dt => dt.type == type);
		if (rdType == null)
		{
			rdType = Config.Shared.uiConfig.rewardDialogsByType.FirstOrDefault();
		}
		return rdType == null ? Config.UIConfig.rewardDialog : rdType.rewardDialog;
	}

	/// <summary>
	/// Returns null unless a TroopUnlockReward arrives while the Spacebridge background view
	/// exists.
	/// </summary>
	static UnityAsset GetSpecialCaseAsset(BaseReward baseRewardTo)
	{
		//Special case, Spacebridge dialog shows a TroopUnlockReward with the spark reward dialog
		UnityAsset returnValue = null;
		if (baseRewardTo is TroopUnlockReward && DialogBackgroundSceneView<SpaceBridgeView>.Instance != null)
		{
			returnValue = Config.Shared.uiConfig.sparkRewardDialog;
		}
		return returnValue;
	}

	/// <summary>
	/// Subclasses override this to load extra content before the reward is queued; onLoaded must be
	/// called or the collection is never queued.
	/// </summary>
	public virtual void Preload(Action onLoaded)
	{
		onLoaded();
	}

	static RewardDialog Show(RewardDialogCollection reward)
	{
		RewardDialog rd = RootUI.AddDialogPrefab(ResourceLoader.Instance.Load(GetDialogAsset(reward))).GetComponent<RewardDialog>();
		rd.Setup(reward);
		return rd;
	}

	/// <summary>
	/// Shows a single reward directly, bypassing QueuedRewards and its sorting.
	/// </summary>
	public static RewardDialog Show(RewardTO reward)
	{
		RewardDialog rd = RootUI.AddDialogPrefab(ResourceLoader.Instance.Load(GetDialogAsset(reward.rewardTemplate))).GetComponent<RewardDialog>();
		rd.Setup(reward);
		return rd;
	}

	/// <summary>
	/// Wraps the reward in a one-group collection with its derived claim mode, so both Show paths
	/// share the same Setup.
	/// </summary>
	void Setup(RewardTO reward)
	{
		RewardDialogCollection rdc = new RewardDialogCollection();
		RewardCount rc = new RewardCount();
		rc.rewards.Add(reward);
		rdc.rewardCounts.Add(rc);
		rc.claimMode = GetRewardClaimMode(reward.rewardTemplate);
		Setup(rdc);
	}

	[SerializeField]
	private ButtonSymbol ctaButton;

	[SerializeField]
	private RewardInfo singleReward;

	[SerializeField]
	private RewardInfo gridPrefab;

	[SerializeField]
	private UIGrid rewardGrid;
	/// <summary>
	/// Reused by ContentFill across Setup calls for the grid layout.
	/// </summary>
	private readonly List<RewardInfo> rewardUIs = new List<RewardInfo>();

	[SerializeField]
	SAPooledUITable rewardTable;

	[SerializeField]
	private ButtonSymbol[] ctaDoubleButton;

	/// <summary>
	/// Set by Setup and returned by GetRewardCollection; null until Setup runs.
	/// </summary>
	RewardDialogCollection rewardCollection;

	/// <summary>
	/// The title and the button choice depend only on the first group. Layout priority is single
	/// view for exactly one group, then table, then grid. Any view whose RewardInfo.Setup returns
	/// false has its rewards run immediately, and in the table and grid layouts its entry is
	/// hidden.
	/// </summary>
	protected virtual void Setup(RewardDialogCollection collection)
	{
		rewardCollection = collection;
		RewardCount firstRewardCount = collection.rewardCounts.First();
		if (Dialog != null)
		{
			if (firstRewardCount.claimMode == RewardClaimMode.Stash)
			{
				this.Dialog.Title = Lang.Tran("reward-title-stash", "New Inventory Items!");
			}
			else
			{
				this.Dialog.Title = Lang.Tran("reward-title-" + firstRewardCount.baseRewardTO.sourceType, "Reward!");
			}
			this.Dialog.Desc = string.Empty;
		}
		if (singleReward && collection.rewardCounts.Count == 1)
		{
			GameObjectUtils.SetActiveIfExists(singleReward, true);
			GameObjectUtils.SetActiveIfExists(rewardTable, false);
			GameObjectUtils.SetActiveIfExists(rewardGrid, false);
			RewardCount rc = collection.rewardCounts.First();
			// With one group, running the whole collection runs just that group.
			if (!singleReward.Setup(rc.baseRewardTO, rc.rewards.Count))
			{
				collection.Run();
			}
			if (rc.baseRewardTO is CurrencyReward && ((CurrencyReward)rc.baseRewardTO).resource.type == ResourceType.Premium)
			{
				FactionUtils.PostSoundEvent("cyber_coins", true);
			}
		}
		else if (rewardTable && gridPrefab)
		{
			GameObjectUtils.SetActiveIfExists(singleReward, false);
			GameObjectUtils.SetActiveIfExists(rewardTable, true);
			GameObjectUtils.SetActiveIfExists(rewardGrid, false);
			rewardTable.Populate(gridPrefab, collection.rewardCounts, (ui, rewardCount) =>
			{
				if (!ui.Setup(rewardCount.baseRewardTO, rewardCount.rewards.Count))
				{
					ui.gameObject.SetActive(false);
					rewardCount.Run();
				}
			});
		}
		else if (rewardGrid && gridPrefab)
		{
			GameObjectUtils.SetActiveIfExists(singleReward, false);
			GameObjectUtils.SetActiveIfExists(rewardTable, false);
			GameObjectUtils.SetActiveIfExists(rewardGrid, true);
			ContentFiller.ContentFill<RewardInfo, RewardCount>(rewardGrid.gameObject, gridPrefab, rewardUIs, collection.rewardCounts, (ui, rewardCount) =>
			{
				if (!ui.Setup(rewardCount.baseRewardTO, rewardCount.rewards.Count))
				{
					ui.gameObject.SetActive(false);
					rewardCount.Run();
				}
			});
		}
		SwitchReward sr = firstRewardCount.rewards.First().rewardTemplate as SwitchReward;
		// The quest shortcut appears only when a quest's showSwitch_id matches the switch this
		// reward sets.
		QuestTemplate questReward = sr == null ? null : Config.Shared.quests.FirstOrDefault(q => q.showSwitch_id == sr.playerSwitch_id);

		ChestReward cr = firstRewardCount.rewards.First().rewardTemplate as ChestReward;
		// Both chest buttons run every group in the collection before closing.
		if (cr != null)
		{
			SetupDoubleButton(Lang.Tran("button-reward-spacebridge", "Go To Spacebridge"), (sym) =>
			{
				collection.Run();
				Close();
				SpaceBridgeDialog.Show();
			},
			Lang.Tran("button-reward-continue", "Continue"), (sym) =>
			{
				collection.Run();
				Close();
			});
		}
		else if (sr != null && questReward != null)
		{
			// These buttons run only the first group, unlike the OK and chest buttons, which run
			// the whole collection.
			SetupDoubleButton(Lang.Tran("button-reward-showMe", "Show Me"), (sym) =>
			{
				firstRewardCount.Run();
				Close();
				ConfigUtils.ShowQuest(questReward);
			},
			Lang.Tran("button-reward-redeemMore", "Redeem More"), (sym) =>
			{
				firstRewardCount.Run();
				Close();
				if (Config.UIConfig.redeemPromoCodeDialog != null)
				{
					UnityEngine.Object redeemPromoCodeResource = ResourceLoader.Instance.Load(Config.UIConfig.redeemPromoCodeDialog);
					if (redeemPromoCodeResource != null)
					{
						RootUI.AddDialogPrefab(redeemPromoCodeResource);
					}
				}
			});
		}
		else if (firstRewardCount.claimMode == RewardClaimMode.ClaimOrStash)
		{
			// The first group is stashed or claimed explicitly, since Run does nothing for
			// ClaimOrStash.
			SetupDoubleButton(Lang.Tran("button-reward-save", "Save for later"), (sym) =>
			{
				firstRewardCount.RunStash();
				Close();
				if (firstRewardCount.claimMode == RewardClaimMode.Stash)
				{
					InventoryDialog.Show();
				}
			},
			Lang.Tran("button-reward-use", "Use now!"), (sym) =>
			{
				firstRewardCount.RunClaim();
				Close();
			});
		}
		else if (ctaButton != null)
		{
			// When ctaButton is null and no earlier case applies, no button is set up.
			foreach (ButtonSymbol bs in ctaDoubleButton)
			{
				bs.gameObject.SetActive(false);
			}
			ctaButton.gameObject.SetActive(true);
			ctaButton.SetText(Lang.Tran("button-ok"));

			ctaButton.ResetOnClick((obj) =>
			{
				collection.Run();

				Close();
				// After stashing, unless the player has the tutorial-noAutoSpaceBridge switch,
				// supply-drop chests open the Spacebridge and other stashed rewards open the
				// inventory. A dialog already queued is not opened twice.
				if (firstRewardCount.claimMode == RewardClaimMode.Stash)
				{
					UserProfile profile = Session.Instance.Profile;
					if (profile != null && profile.Info != null)
					{
						if (!profile.Info.HasSwitch("tutorial-noAutoSpaceBridge"))
						{
							if (firstRewardCount.baseRewardTO is ChestReward)
							{
								ClientChestTemplate cct = Config.Shared.GetClientChestById(((ChestReward)firstRewardCount.baseRewardTO).chestId_id);
								if (cct != null && cct.supplyDrop == true)
								{
									if (!RootUI.IsDialogQueued<SpaceBridgeDialog>())
									{
										SpaceBridgeDialog.Show();
									}
								}
								else
								{
									if (!RootUI.IsDialogQueued<InventoryDialog>())
									{
										InventoryDialog.Show();
									}
								}
							}
							else
							{
								if (!RootUI.IsDialogQueued<InventoryDialog>())
								{
									InventoryDialog.Show();
								}
							}
						}
					}
				}
			});
		}
	}

	/// <summary>
	/// Needs at least two entries in ctaDoubleButton; the first holds the left action and the
	/// second the right.
	/// </summary>
	private void SetupDoubleButton(string leftText, Action<ButtonSymbol> leftAction, string rightText, Action<ButtonSymbol> rightAction)
	{
		ctaButton.gameObject.SetActive(false);
		ctaDoubleButton[0].gameObject.SetActive(true);
		ctaDoubleButton[0].SetText(leftText);
		ctaDoubleButton[0].ResetOnClick(leftAction);
		ctaDoubleButton[1].gameObject.SetActive(true);
		ctaDoubleButton[1].SetText(rightText);
		ctaDoubleButton[1].ResetOnClick(rightAction);
	}


	/// <summary>
	/// Returns the collection given to the last Setup call.
	/// </summary>
	public RewardDialogCollection GetRewardCollection()
	{
		return rewardCollection;
	}
}

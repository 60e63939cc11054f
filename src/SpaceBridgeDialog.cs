/*
 * Runs the supply-drop screen: a chest carousel built from the profile's supply drops, a 3D
 * background scene, and a reveal sequence played by a director component added to that scene.
 * Confirming a chest consumes it and warms up the director. The resulting reward arrives through
 * the records' OnRewardApplied event, which loads any troop bundle and then starts the sequence.
 * When the director reports that it has finished, the dialog shows a new-troop overlay, a
 * duplicate-to-spark overlay or a reward dialog, and it restores the hidden UI once the player
 * dismisses that. Each stage writes DialogContext.content ("carousel", "sequence", "finished") and
 * applies it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;
using UnityEngine;

public class SpaceBridgeDialog : BaseDialog
{
	[SerializeField]
	ChestSelector chestSelector;
	[SerializeField]
	GameObject hiddenDuringSequence;
	[SerializeField]
	GameObject visibleWhenSupplyDropAvailable;
	[SerializeField]
	ResourceAmountSymbol sparkResource;
	[SerializeField]
	SpaceBridgeTroopOverlay troopUnlockedOverlay;
	[SerializeField]
	SpaceBridgeSparkOverlay convertToSparkOverlay;
	[SerializeField]
	SpaceBridgeSparkOverlay convertedToSparkOverlay;
	InventoryItemTO[] chestRewards;
	SpaceBridgeDirector director;
	[SerializeField]
	private RoosterSymbol chestRooster;

	/// <summary>
	/// True only while a director exists and still has unfinished keyframes; before the first
	/// transition creates the director, this is false.
	/// </summary>
	public override bool IsBlocking
	{
		get
		{
			return this.director != null && this.director.IsRunning;
		}
	}

	/// <summary>
	/// Runs once when the component is created. The three overlays start hidden, so only
	/// SequenceFinished can reveal them, and the reward handler override set here stays in place
	/// until OnDestroy resets it.
	/// </summary>
	private void Awake()
	{
		// chest rooster assigning
		if(chestRooster != null)
			chestRooster.SetRoosterFormula(ConfigUtils.GetRoosterCountForChestShopCategory);

		chestSelector.OnConfirmed += ChestConfirmed;
		this.Register();

		if(this.troopUnlockedOverlay != null)
		{
			this.troopUnlockedOverlay.gameObject.SetActive(false);
		}

		if(this.convertToSparkOverlay != null)
		{
			this.convertToSparkOverlay.gameObject.SetActive(false);
		}

		if(this.convertedToSparkOverlay != null)
		{
			this.convertedToSparkOverlay.gameObject.SetActive(false);
		}

		RewardNotification.OverrideRewardHandler(HandleReward);
	}

	/// <summary>
	/// The carousel is only rebuilt while the dialog is visible. An inactive dialog picks up the
	/// change on its next TransitionDialogIn.
	/// </summary>
	private void InventoryUpdated()
	{
		if(this.gameObject.activeInHierarchy)
		{
			this.RefreshCarousel();
		}
	}

	/// <summary>
	/// Returns true only for an unclaimed chest reward, after it queues a stash command for it. Any
	/// other reward returns false.
	/// </summary>
	private bool HandleReward(RewardTO reward)
	{
		bool returnValue = false;

		if(reward.rewardTemplate is ChestReward && reward.claimed == false)
		{
			StashRewardCommand.CreateAndEnqueue(Session.Instance.Profile, reward);
			returnValue = true;
		}

		return returnValue;
	}

	public static Coroutine Preload(Action<float, float, string> onProgress)
	{
		return ResourceLoader.Instance.PreloadBySingleAssetId(config => config.uiConfig.spaceBridgeBackground_id, onProgress);
	}

	/// <summary>
	/// The carousel is rebuilt on every transition in. The director is created only once, on the
	/// first transition where the background scene instance exists, and it is reused afterwards.
	/// </summary>
	protected override void TransitionDialogIn()
	{
		base.TransitionDialogIn();
		this.RefreshCarousel();

		DialogBackgroundSceneView<SpaceBridgeView>.Ensure(Config.Shared.uiConfig.spaceBridgeBackground, true);

		if(DialogBackgroundSceneView<SpaceBridgeView>.Instance != null && this.director == null)
		{
			this.director = DialogBackgroundSceneView<SpaceBridgeView>.Instance.gameObject.AddComponent<SpaceBridgeDirector>();
			this.director.OnSequenceFinished += this.SequenceFinished;
			this.director.Setup(DialogBackgroundSceneView<SpaceBridgeView>.Instance);
		}
	}

	/// <summary>
	/// Removing each handler before adding it keeps exactly one subscription, even if Register runs
	/// more than once.
	/// </summary>
	private void Register()
	{
		if (Session.Exists)
		{
			UserProfile profile = Session.Instance.Profile;
			UserRecords records = profile.Records;
			records.OnRewardApplied -= this.RewardReceived;
			records.OnRewardApplied += this.RewardReceived;
			profile.Inventory.InventoryChanged -= this.InventoryUpdated;
			profile.Inventory.InventoryChanged += this.InventoryUpdated;
		}
	}

	private void Unregister()
	{
		if (Session.HasProfile)
		{
			Session.Instance.Profile.Records.OnRewardApplied -= this.RewardReceived;
			Session.Instance.Profile.Inventory.InventoryChanged -= this.InventoryUpdated;
		}
	}
	private void RewardReceived(BaseReward reward)
	{
		// The "this" test catches a destroyed component still subscribed to the event. A
		// supply-drop reward that arrives while a sequence is running, or before the director
		// exists, starts nothing.
		if (this && this.gameObject.activeInHierarchy && reward != null && ConfigUtils.IsFromSupplyDrop(reward) && this.director != null && this.director.IsRunning == false)
		{
			this.StartCoroutine(this.PreloadAndThenStartSequence(reward));
		}
	}

	/// <summary>
	/// For a troop unlock, the bundle holding the level-1 UI prefab is loaded under a quick-load
	/// transition before the sequence starts, so the troop can be shown when a keyframe asks for
	/// it. Other rewards start at once. The transition is released only after StartSequence has
	/// run.
	/// </summary>
	private IEnumerator PreloadAndThenStartSequence(BaseReward reward)
	{
		Transition.Lock transition = null;
		if(reward != null && reward is TroopUnlockReward)
		{
			TroopUnlockReward troopReward = reward as TroopUnlockReward;
			TroopUpgradePath path = troopReward.troopUpgradePath;
			if(path != null)
			{
				TroopTemplate firstLevel = TroopUtils.GetTroopLevel(path, 1);
				UnityAsset prefabAsset = TroopUtils.GetUiPrefabAsset(firstLevel, false);
				if(prefabAsset != null)
				{
					string bundleName = ResourceLoader.Instance.GetBestMatchAssetBundleName(prefabAsset.id);
					if(string.IsNullOrEmpty(bundleName) == false)
					{
						transition = Transition.Show(TransitionType.QuickLoad);
						
						// wait for troop to finish loading
						yield return ResourceLoader.Instance.LoadBundlesAsync(new [] { bundleName }, null);
					}
				}
			}
			else
			{
				// A missing upgrade path is logged, but the sequence still starts without a
				// preload.
				Logger.ErrorCh(Logger.Channels.Config, "Troop upgrade path not found " + troopReward.troopUpgradePath_id);
			}
		}

		StartSequence(reward);
		if (transition != null)
		{
			transition.Release();
		}
	}

	void StartSequence(BaseReward reward)
	{
		// The sequence UI is hidden only if the director actually started keyframes. The
		// "sequence" context is applied either way.
		if(this.director.StartSequence(reward))
		{
			GameObjectUtils.SetActiveIfExists(this.hiddenDuringSequence, false);
		}
		DialogContext.content = "sequence";
		this.ApplyContext();
	}

	/// <summary>
	/// Only the newest recent reward is examined. A duplicate troop goes to the convert overlay, a
	/// new troop goes to the unlocked overlay, and anything else, including a troop whose overlay
	/// is not assigned, falls through to RewardDialog. With no recent rewards nothing is shown, but
	/// "finished" is still applied.
	/// </summary>
	void SequenceFinished()
	{
		var rewards = Session.Instance.Profile.Records.RecentRewards;

		bool showRewardDialog = true;
		if(rewards.Count > 0)
		{
			// The most recent reward is the only one we might need to show again
			var lastReward = rewards[rewards.Count-1];
			if(lastReward.rewardTemplate != null && lastReward.rewardTemplate is TroopUnlockReward)
			{
				if(this.director != null && this.director.WasDupe())
				{
					if(this.convertToSparkOverlay != null)
					{
						var resources = Session.Instance.Profile.Resources;
						var upgradePath = Config.Shared.GetTroopUpgradePathById(((TroopUnlockReward)lastReward.rewardTemplate).troopUpgradePath_id);
						if(upgradePath != null && this.sparkResource != null)
						{
							this.sparkResource.Auto = false;
							// The counter first shows the balance without the duplicate's spark.
							// For example, a balance of 500 with sparkOnDuplicateUnlock of 50
							// displays 450. After the click it is set to the full 500.
							this.sparkResource.SetAmount(resources.Get(ResourceType.Spark) - upgradePath.sparkOnDuplicateUnlock, false);
						}

						this.convertToSparkOverlay.gameObject.SetActive(true);
						// The click removes the troop without VFX and swaps this overlay for the
						// converted overlay. If the converted overlay is not assigned, the hidden
						// UI is restored directly.
						this.convertToSparkOverlay.SetUp((TroopUnlockReward)lastReward.rewardTemplate, 
						()=>{ 
							this.director.RemoveReward(withVfx: false );

							this.convertToSparkOverlay.gameObject.SetActive(false);

							if(this.convertedToSparkOverlay != null)
							{
								{
									if(upgradePath != null && this.sparkResource != null)
									{
										this.sparkResource.SetAmount(resources.Get(ResourceType.Spark), false);
									}
								}

								this.convertedToSparkOverlay.gameObject.SetActive(true);
								this.convertedToSparkOverlay.SetUp(
									lastReward.rewardTemplate as TroopUnlockReward,
									this.OnConvertedToSparkClicked );
							}
							else
							{
								GameObjectUtils.SetActiveIfExists(this.hiddenDuringSequence, true);
							}
						});
						showRewardDialog = false;
					}
				}
				else if(this.troopUnlockedOverlay != null)
				{
					this.troopUnlockedOverlay.gameObject.SetActive(true);
					this.troopUnlockedOverlay.SetUp(lastReward.rewardTemplate as TroopUnlockReward, this.OnTroopShown);
					showRewardDialog = false;
				}
			}

			if(showRewardDialog)
			{
				// This path removes the reward without VFX and restores the UI at once, but the
				// camera is reset only when the reward dialog closes.
				this.director.RemoveReward(withVfx: false);

				GameObjectUtils.SetActiveIfExists(this.hiddenDuringSequence, true);

				RewardDialog.Show(rewards[rewards.Count - 1]).Closed += (obj) => 
					{
					this.director.ResetCamera();
					};
			}
		}
		DialogContext.content = "finished";
		this.ApplyContext();
	}

	/// <summary>
	/// The last step of the duplicate path: the camera reset and UI restore happen here rather than
	/// in the convert callback.
	/// </summary>
	void OnConvertedToSparkClicked()
	{
		this.director.ResetCamera();
		this.convertedToSparkOverlay.gameObject.SetActive(false);
		
		GameObjectUtils.SetActiveIfExists(this.hiddenDuringSequence, true);
	}

	/// <summary>
	/// The chest is consumed immediately. WarmupSequence loops the first keyframe until the
	/// reward's StartSequence replaces it, and the refresh drops the consumed chest from the
	/// carousel.
	/// </summary>
	private void ChestConfirmed(DraggableChestItem chest)
	{
		if (chest != null && Session.HasProfile)
		{
			ConsumeInventoryCommand.CreateAndExecute(Session.Instance.Profile, chest.Item);

			if(this.director != null)
			{
				this.director.WarmupSequence();
			}

			this.RefreshCarousel();
		}
	}

	void RefreshCarousel()
	{
		// The carousel is rebuilt from the current supply drops. The "available" object is shown
		// only when at least one drop remains.
		this.chestRewards = Session.Instance.InitUserProfile().Inventory.GetSupplyDrops();

		this.chestSelector.Setup(this.chestRewards.ToList());

		GameObjectUtils.SetActiveIfExists(this.visibleWhenSupplyDropAvailable, this.chestRewards.Length > 0);
		DialogContext.content = "carousel";
		ApplyContext();
	}

	public void GetMoreClicked()
	{
		ShowChestShop();
	}

	public static void Show()
	{
		Session.Instance.Scenes.ShowSpaceBridgeDialog();
	}

	/// <summary>
	/// Opens the first shop category that contains any chest item. If there is none, nothing opens.
	/// </summary>
	public static void ShowChestShop()
	{
		ShopCategory categoryToShow = Config.Shared.shopCategories.FirstOrDefault(c => ArrayUtils.Exists(c.items, a => a.chest != null));
		if (categoryToShow != null)
		{
			ShopDialog.ShowCategory(categoryToShow);
		}
	}

	/// <summary>
	/// Returns 0 when there is no profile, no inventory, or a null drop array.
	/// </summary>
	public static int GetNumChestsToShow()
	{
		if (Session.HasProfile && Session.Instance.Profile.Inventory != null)
		{
			InventoryItemTO[] supplyDrops = Session.Instance.Profile.Inventory.GetSupplyDrops();
			if (supplyDrops != null)
			{
				return supplyDrops.Length;
			}
		}
		return 0;
	}

	protected override string GetTrackingAppFunnelPage()
	{
		return "canvas_spacebridge";
	}

	private void OnEnable()
	{
		Sound.SwitchMusic(Sound.Music.Spaceship);

		if(DialogBackgroundSceneView<SpaceBridgeView>.Instance != null)
		{
			DialogBackgroundSceneView<SpaceBridgeView>.Instance.BlurIn();
		}

		if(chestRooster != null)
			chestRooster.Refresh();
	}

	/// <summary>
	/// Destroying the background scene object also destroys the director, because the director is a
	/// component on that object.
	/// </summary>
	private void OnDestroy()
	{
		RewardNotification.ResetRewardHandler();
		this.Unregister();

		if (DialogBackgroundSceneView<SpaceBridgeView>.Instance)
		{
			GameObject.Destroy(DialogBackgroundSceneView<SpaceBridgeView>.Instance.gameObject);
		}

		Sound.SwitchMusic(Sound.Music.Canvas);
	}

	/// <summary>
	/// Unlike the spark and reward-dialog paths, this removal uses the default VFX and sound.
	/// </summary>
	void OnTroopShown()
	{
		this.director.ResetCamera();
		this.director.RemoveReward();

		if(this.hiddenDuringSequence != null)
		{
			this.hiddenDuringSequence.SetActive(true);
		}

		if(this.troopUnlockedOverlay != null)
		{
			this.troopUnlockedOverlay.gameObject.SetActive(false);
		}
	}

	private void OnDisable()
	{
		if(DialogBackgroundSceneView<SpaceBridgeView>.Instance != null)
		{
			DialogBackgroundSceneView<SpaceBridgeView>.Instance.BlurOut();
		}
	}
}

/*
 * Maps each user-interface slot to an asset id, plus a few display settings, and reads and writes
 * them in the keyed binary form. Sixty id strings take keys 1 to 60 in field order, the settings
 * take 61 to 68, three later ids take 80, 90 and 91, and extension pairs sit at 100. Every id has
 * a JsonIgnore getter that turns it into a UnityAsset through
 * GetDb<GameConfig>().GetUnityAssetById and caches the result in its own private field. ReadKey
 * assigns fields by key and skips unknown keys, and Write emits non-default values in ascending
 * key order, so a new field needs a case in both.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// The prefabs, art and settings the user interface loads, by asset id.
	/// </summary>
	public class UIConfig : ValvivexItem
	{
		/// <summary>
		/// Keys for the id fields run from 1 (this field) to 60 (workshopDialog_id) in declaration
		/// order. The numbers exist only in ReadKey and Write, so inserting a field into this list
		/// does not renumber anything.
		/// </summary>
		[DefaultValue("")]
		public string TroopSelectViewPrefab_id = string.Empty;

		[DefaultValue("")]
		public string WorkshopPromptPrefab_id = string.Empty;

		/// <summary>
		/// Like every id here, an empty string means unset. Write skips it, and a fresh instance
		/// keeps string.Empty when key 3 is missing.
		/// </summary>
		[DefaultValue("")]
		public string allianceInfoDialog_id = string.Empty;

		[DefaultValue("")]
		public string allianceMapPrefab_id = string.Empty;

		[DefaultValue("")]
		public string allianceProjectCompleteDialog_id = string.Empty;

		[DefaultValue("")]
		public string armouryBackground_id = string.Empty;

		[DefaultValue("")]
		public string armouryDialog_id = string.Empty;

		[DefaultValue("")]
		public string battleSelectDialog_id = string.Empty;

		[DefaultValue("")]
		public string blacksmithOverlay_id = string.Empty;

		[DefaultValue("")]
		public string blacksmithUpgradingContextImg_id = string.Empty;

		[DefaultValue("")]
		public string boostAsset_id = string.Empty;

		/// <summary>
		/// Key 12 holds the HUD asset's id. Its settings are the separate canvasHudConfig object
		/// under key 61, and the two are read and written independently.
		/// </summary>
		[DefaultValue("")]
		public string canvasHud_id = string.Empty;

		[DefaultValue("")]
		public string changeNameDialog_id = string.Empty;

		[DefaultValue("")]
		public string chestDialog_id = string.Empty;

		[DefaultValue("")]
		public string chestIcon_id = string.Empty;

		[DefaultValue("")]
		public string consolidatedRewardDialogPrefab_id = string.Empty;

		/// <summary>
		/// The font is resolved by the same GetUnityAssetById lookup as the prefabs, under key 17.
		/// </summary>
		[DefaultValue("")]
		public string customJapanFont_id = string.Empty;

		[DefaultValue("")]
		public string defaultTooltipPrefab_id = string.Empty;

		[DefaultValue("")]
		public string diamondConfirmDialog_id = string.Empty;

		[DefaultValue("")]
		public string findAllianceDialog_id = string.Empty;

		[DefaultValue("")]
		public string flagSelectorUI_id = string.Empty;

		[DefaultValue("")]
		public string hubDialog_id = string.Empty;

		[DefaultValue("")]
		public string inventoryDialog_id = string.Empty;

		[DefaultValue("")]
		public string kingdomLockedDialog_id = string.Empty;

		[DefaultValue("")]
		public string kingdomMapPrefab_id = string.Empty;

		[DefaultValue("")]
		public string leagueChangedDialog_id = string.Empty;

		[DefaultValue("")]
		public string notificationsDialog_id = string.Empty;

		[DefaultValue("")]
		public string outpostTroopSelectorDialog_id = string.Empty;

		[DefaultValue("")]
		public string playerLevelUpDialog_id = string.Empty;

		[DefaultValue("")]
		public string postBattleTroopView_id = string.Empty;

		[DefaultValue("")]
		public string profileConflictConfirmDialog_id = string.Empty;

		[DefaultValue("")]
		public string profileConflictDialog_id = string.Empty;

		[DefaultValue("")]
		public string redeemPromoCodeDialog_id = string.Empty;

		[DefaultValue("")]
		public string replayAttackedHud_id = string.Empty;

		[DefaultValue("")]
		public string replayHud_id = string.Empty;

		[DefaultValue("")]
		public string reportOffenceDialog_id = string.Empty;

		[DefaultValue("")]
		public string rewardDialog_id = string.Empty;

		[DefaultValue("")]
		public string spaceBridgeBackground_id = string.Empty;

		[DefaultValue("")]
		public string spaceBridgeDialog_id = string.Empty;

		[DefaultValue("")]
		public string spaceshipDialog_id = string.Empty;

		[DefaultValue("")]
		public string spaceshipOverlay_id = string.Empty;

		[DefaultValue("")]
		public string sparkRewardDialog_id = string.Empty;

		[DefaultValue("")]
		public string speechBubblePrefab_id = string.Empty;

		[DefaultValue("")]
		public string statTooltipPrefab_id = string.Empty;

		[DefaultValue("")]
		public string teamScreenBackground_id = string.Empty;

		/// <summary>
		/// Materials for the 3D view also go through GetUnityAssetById: greyscale is key 46 and
		/// override is key 47.
		/// </summary>
		[DefaultValue("")]
		public string threeDimensionalViewGreyscaleMaterial_id = string.Empty;

		[DefaultValue("")]
		public string threeDimensionalViewOverrideMaterial_id = string.Empty;

		[DefaultValue("")]
		public string tooltipOverlayPrefab_id = string.Empty;

		[DefaultValue("")]
		public string troopDetailDialogPrefab_id = string.Empty;

		[DefaultValue("")]
		public string troopGridDialog_id = string.Empty;

		[DefaultValue("")]
		public string troopGridGetMoreItem_id = string.Empty;

		[DefaultValue("")]
		public string troopGridItem_id = string.Empty;

		[DefaultValue("")]
		public string troopGridRemoveItem_id = string.Empty;

		[DefaultValue("")]
		public string troopUiAnimator_id = string.Empty;

		[DefaultValue("")]
		public string troopUpgradedDialog_id = string.Empty;

		[DefaultValue("")]
		public string troopXpIcon_id = string.Empty;

		[DefaultValue("")]
		public string verifiedAllianceIcon_id = string.Empty;

		[DefaultValue("")]
		public string warLeaderboard_id = string.Empty;

		[DefaultValue("")]
		public string warMapPrefab_id = string.Empty;

		/// <summary>
		/// Last of the contiguous ids, at key 60. Keys 61 to 68 carry the settings fields below
		/// rather than asset ids.
		/// </summary>
		[DefaultValue("")]
		public string workshopDialog_id = string.Empty;

		/// <summary>
		/// Declared here but stored under key 80. In ReadKey and Write it therefore comes after
		/// speechBubbleMax (68), not after workshopDialog_id.
		/// </summary>
		[DefaultValue("")]
		public string techniqueUpgradeDialog_id = string.Empty;

		/// <summary>
		/// Nested settings object under key 61, read whole by ReadObject. It stays null when the
		/// key is missing, and Write then leaves it out.
		/// </summary>
		[DefaultValue(null)]
		public CanvasHudConfig canvasHudConfig = null;

		/// <summary>
		/// Key 62. Write emits it only when true, so false and a missing key read back the same.
		/// </summary>
		[DefaultValue(false)]
		public bool hideKeyboardInputPreview = false;

		/// <summary>
		/// Key 63 uses the same FactionPrefab element type as TroopTemplate.factionPrefab. An empty
		/// array is still written; only null is omitted.
		/// </summary>
		public FactionPrefab[] lockedTroopMaterial = new FactionPrefab[0];

		/// <summary>
		/// Key 64 float, written only when it is not equal to 0f. -0f compares equal, so it is
		/// dropped and reads back as 0f.
		/// </summary>
		[DefaultValue(0f)]
		public float resourceAnimation = 0f;

		/// <summary>
		/// Key 65 elements are built through BaseAction.ReadAndCreate rather than by type alone, in
		/// the same way TroopTemplate reads its rewards through BaseReward.ReadAndCreate.
		/// </summary>
		public BaseAction[] resumeBattleActions = new BaseAction[0];

		/// <summary>
		/// Key 66, read by element type like the other plain object arrays.
		/// </summary>
		public RewardDialogByType[] rewardDialogsByType = new RewardDialogByType[0];

		[DefaultValue(0f)]
		public float speechBubbleDuration = 0f;

		/// <summary>
		/// Keys 67 and 68. speechBubbleMax pairs ReadIntZ with WriteZ, so both sides must change
		/// together.
		/// </summary>
		[DefaultValue(0)]
		public int speechBubbleMax = 0;

		/// <summary>
		/// Keys 90 and 91 sit apart from the 1 to 60 block. Write emits them after
		/// techniqueUpgradeDialog_id (80) and before extensions (100).
		/// </summary>
		[DefaultValue("")]
		public string battleHud_id = string.Empty;

		[DefaultValue("")]
		public string visitHud_id = string.Empty;

		/// <summary>
		/// Key 100, the same key the troop and path classes use for their extension pairs.
		/// </summary>
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		/// <summary>
		/// Passes a null root to ValvivexItem. The other overload attaches the item to a given
		/// ValvivexRoot.
		/// </summary>
		public UIConfig() : base(null)
		{
		}

		public UIConfig(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// Each private UnityAsset field caches one getter's result. Write never emits it; only the
		/// matching _id string is stored.
		/// </summary>
		private UnityAsset _TroopSelectViewPrefab;

		[JsonIgnore]
		public UnityAsset TroopSelectViewPrefab
		{
			// The lookup runs only when _IsPropertyDirty returns true for the cached asset and the
			// current id. Otherwise the stored asset is returned without a GetDb call, so each
			// repeated read costs one check.
			get
			{
				if (_IsPropertyDirty(_TroopSelectViewPrefab, TroopSelectViewPrefab_id)) { _TroopSelectViewPrefab = GetDb<GameConfig>().GetUnityAssetById(TroopSelectViewPrefab_id); }
				return _TroopSelectViewPrefab;
			}
		}

		private UnityAsset _WorkshopPromptPrefab;

		[JsonIgnore]
		public UnityAsset WorkshopPromptPrefab
		{
			get
			{
				if (_IsPropertyDirty(_WorkshopPromptPrefab, WorkshopPromptPrefab_id)) { _WorkshopPromptPrefab = GetDb<GameConfig>().GetUnityAssetById(WorkshopPromptPrefab_id); }
				return _WorkshopPromptPrefab;
			}
		}

		private UnityAsset _allianceInfoDialog;

		[JsonIgnore]
		public UnityAsset allianceInfoDialog
		{
			get
			{
				// Only the key 3 id string is stored. JsonIgnore keeps the resolved asset out of
				// JSON, and the property has no setter, so the asset changes only when the id
				// changes.
				if (_IsPropertyDirty(_allianceInfoDialog, allianceInfoDialog_id)) { _allianceInfoDialog = GetDb<GameConfig>().GetUnityAssetById(allianceInfoDialog_id); }
				return _allianceInfoDialog;
			}
		}

		private UnityAsset _allianceMapPrefab;

		[JsonIgnore]
		public UnityAsset allianceMapPrefab
		{
			get
			{
				if (_IsPropertyDirty(_allianceMapPrefab, allianceMapPrefab_id)) { _allianceMapPrefab = GetDb<GameConfig>().GetUnityAssetById(allianceMapPrefab_id); }
				return _allianceMapPrefab;
			}
		}

		private UnityAsset _allianceProjectCompleteDialog;

		[JsonIgnore]
		public UnityAsset allianceProjectCompleteDialog
		{
			get
			{
				// Resolved from key 5. The cached asset belongs to this instance alone, so two
				// UIConfig objects with the same id each do their own lookup.
				if (_IsPropertyDirty(_allianceProjectCompleteDialog, allianceProjectCompleteDialog_id)) { _allianceProjectCompleteDialog = GetDb<GameConfig>().GetUnityAssetById(allianceProjectCompleteDialog_id); }
				return _allianceProjectCompleteDialog;
			}
		}

		private UnityAsset _armouryBackground;

		[JsonIgnore]
		public UnityAsset armouryBackground
		{
			get
			{
				if (_IsPropertyDirty(_armouryBackground, armouryBackground_id)) { _armouryBackground = GetDb<GameConfig>().GetUnityAssetById(armouryBackground_id); }
				return _armouryBackground;
			}
		}

		private UnityAsset _armouryDialog;

		[JsonIgnore]
		public UnityAsset armouryDialog
		{
			get
			{
				// Trace: ReadKey stores key 7 in armouryDialog_id, and the first get calls
				// GetUnityAssetById with it and keeps the result in _armouryDialog. A second get
				// returns that same object unless _IsPropertyDirty returns true.
				if (_IsPropertyDirty(_armouryDialog, armouryDialog_id)) { _armouryDialog = GetDb<GameConfig>().GetUnityAssetById(armouryDialog_id); }
				return _armouryDialog;
			}
		}

		private UnityAsset _battleSelectDialog;

		[JsonIgnore]
		public UnityAsset battleSelectDialog
		{
			get
			{
				if (_IsPropertyDirty(_battleSelectDialog, battleSelectDialog_id)) { _battleSelectDialog = GetDb<GameConfig>().GetUnityAssetById(battleSelectDialog_id); }
				return _battleSelectDialog;
			}
		}

		private UnityAsset _blacksmithOverlay;

		[JsonIgnore]
		public UnityAsset blacksmithOverlay
		{
			get
			{
				// Key 9 id. It shares the GetUnityAssetById lookup with
				// blacksmithUpgradingContextImg (key 10), but each keeps its own cache.
				if (_IsPropertyDirty(_blacksmithOverlay, blacksmithOverlay_id)) { _blacksmithOverlay = GetDb<GameConfig>().GetUnityAssetById(blacksmithOverlay_id); }
				return _blacksmithOverlay;
			}
		}

		private UnityAsset _blacksmithUpgradingContextImg;

		[JsonIgnore]
		public UnityAsset blacksmithUpgradingContextImg
		{
			get
			{
				if (_IsPropertyDirty(_blacksmithUpgradingContextImg, blacksmithUpgradingContextImg_id)) { _blacksmithUpgradingContextImg = GetDb<GameConfig>().GetUnityAssetById(blacksmithUpgradingContextImg_id); }
				return _blacksmithUpgradingContextImg;
			}
		}

		private UnityAsset _boostAsset;

		[JsonIgnore]
		public UnityAsset boostAsset
		{
			get
			{
				if (_IsPropertyDirty(_boostAsset, boostAsset_id)) { _boostAsset = GetDb<GameConfig>().GetUnityAssetById(boostAsset_id); }
				return _boostAsset;
			}
		}

		private UnityAsset _canvasHud;

		[JsonIgnore]
		public UnityAsset canvasHud
		{
			get
			{
				// Returns only the HUD asset for key 12. Its settings come from the
				// canvasHudConfig field, which needs no lookup.
				if (_IsPropertyDirty(_canvasHud, canvasHud_id)) { _canvasHud = GetDb<GameConfig>().GetUnityAssetById(canvasHud_id); }
				return _canvasHud;
			}
		}

		private UnityAsset _changeNameDialog;

		[JsonIgnore]
		public UnityAsset changeNameDialog
		{
			get
			{
				// Resolved on demand, so reading key 13 never touches GameConfig. The lookup
				// happens on the first get after the id is set.
				if (_IsPropertyDirty(_changeNameDialog, changeNameDialog_id)) { _changeNameDialog = GetDb<GameConfig>().GetUnityAssetById(changeNameDialog_id); }
				return _changeNameDialog;
			}
		}

		private UnityAsset _chestDialog;

		[JsonIgnore]
		public UnityAsset chestDialog
		{
			get
			{
				if (_IsPropertyDirty(_chestDialog, chestDialog_id)) { _chestDialog = GetDb<GameConfig>().GetUnityAssetById(chestDialog_id); }
				return _chestDialog;
			}
		}

		private UnityAsset _chestIcon;

		[JsonIgnore]
		public UnityAsset chestIcon
		{
			get
			{
				if (_IsPropertyDirty(_chestIcon, chestIcon_id)) { _chestIcon = GetDb<GameConfig>().GetUnityAssetById(chestIcon_id); }
				return _chestIcon;
			}
		}

		private UnityAsset _consolidatedRewardDialogPrefab;

		[JsonIgnore]
		public UnityAsset consolidatedRewardDialogPrefab
		{
			get
			{
				if (_IsPropertyDirty(_consolidatedRewardDialogPrefab, consolidatedRewardDialogPrefab_id)) { _consolidatedRewardDialogPrefab = GetDb<GameConfig>().GetUnityAssetById(consolidatedRewardDialogPrefab_id); }
				return _consolidatedRewardDialogPrefab;
			}
		}

		private UnityAsset _customJapanFont;

		[JsonIgnore]
		public UnityAsset customJapanFont
		{
			get
			{
				// Font asset from key 17, returned as a UnityAsset like the dialogs. Any
				// font-specific handling is left to the caller.
				if (_IsPropertyDirty(_customJapanFont, customJapanFont_id)) { _customJapanFont = GetDb<GameConfig>().GetUnityAssetById(customJapanFont_id); }
				return _customJapanFont;
			}
		}

		private UnityAsset _defaultTooltipPrefab;

		[JsonIgnore]
		public UnityAsset defaultTooltipPrefab
		{
			get
			{
				if (_IsPropertyDirty(_defaultTooltipPrefab, defaultTooltipPrefab_id)) { _defaultTooltipPrefab = GetDb<GameConfig>().GetUnityAssetById(defaultTooltipPrefab_id); }
				return _defaultTooltipPrefab;
			}
		}

		private UnityAsset _diamondConfirmDialog;

		[JsonIgnore]
		public UnityAsset diamondConfirmDialog
		{
			get
			{
				// Key 19. _diamondConfirmDialog starts null and is filled on the first get that
				// _IsPropertyDirty lets through.
				if (_IsPropertyDirty(_diamondConfirmDialog, diamondConfirmDialog_id)) { _diamondConfirmDialog = GetDb<GameConfig>().GetUnityAssetById(diamondConfirmDialog_id); }
				return _diamondConfirmDialog;
			}
		}

		private UnityAsset _findAllianceDialog;

		[JsonIgnore]
		public UnityAsset findAllianceDialog
		{
			get
			{
				if (_IsPropertyDirty(_findAllianceDialog, findAllianceDialog_id)) { _findAllianceDialog = GetDb<GameConfig>().GetUnityAssetById(findAllianceDialog_id); }
				return _findAllianceDialog;
			}
		}

		private UnityAsset _flagSelectorUI;

		[JsonIgnore]
		public UnityAsset flagSelectorUI
		{
			get
			{
				if (_IsPropertyDirty(_flagSelectorUI, flagSelectorUI_id)) { _flagSelectorUI = GetDb<GameConfig>().GetUnityAssetById(flagSelectorUI_id); }
				return _flagSelectorUI;
			}
		}

		private UnityAsset _hubDialog;

		[JsonIgnore]
		public UnityAsset hubDialog
		{
			get
			{
				// Key 22 id, the only field set in the worked example at the start of Write.
				if (_IsPropertyDirty(_hubDialog, hubDialog_id)) { _hubDialog = GetDb<GameConfig>().GetUnityAssetById(hubDialog_id); }
				return _hubDialog;
			}
		}

		private UnityAsset _inventoryDialog;

		[JsonIgnore]
		public UnityAsset inventoryDialog
		{
			get
			{
				if (_IsPropertyDirty(_inventoryDialog, inventoryDialog_id)) { _inventoryDialog = GetDb<GameConfig>().GetUnityAssetById(inventoryDialog_id); }
				return _inventoryDialog;
			}
		}

		private UnityAsset _kingdomLockedDialog;

		[JsonIgnore]
		public UnityAsset kingdomLockedDialog
		{
			get
			{
				// The kingdom dialog (key 24) and map prefab (key 25) are separate ids with
				// separate caches, even if both name one asset.
				if (_IsPropertyDirty(_kingdomLockedDialog, kingdomLockedDialog_id)) { _kingdomLockedDialog = GetDb<GameConfig>().GetUnityAssetById(kingdomLockedDialog_id); }
				return _kingdomLockedDialog;
			}
		}

		private UnityAsset _kingdomMapPrefab;

		[JsonIgnore]
		public UnityAsset kingdomMapPrefab
		{
			get
			{
				if (_IsPropertyDirty(_kingdomMapPrefab, kingdomMapPrefab_id)) { _kingdomMapPrefab = GetDb<GameConfig>().GetUnityAssetById(kingdomMapPrefab_id); }
				return _kingdomMapPrefab;
			}
		}

		private UnityAsset _leagueChangedDialog;

		[JsonIgnore]
		public UnityAsset leagueChangedDialog
		{
			get
			{
				if (_IsPropertyDirty(_leagueChangedDialog, leagueChangedDialog_id)) { _leagueChangedDialog = GetDb<GameConfig>().GetUnityAssetById(leagueChangedDialog_id); }
				return _leagueChangedDialog;
			}
		}

		private UnityAsset _notificationsDialog;

		[JsonIgnore]
		public UnityAsset notificationsDialog
		{
			get
			{
				// Key 27. Like every getter here, it calls GetDb<GameConfig>() on each refresh
				// rather than keeping a reference to the config.
				if (_IsPropertyDirty(_notificationsDialog, notificationsDialog_id)) { _notificationsDialog = GetDb<GameConfig>().GetUnityAssetById(notificationsDialog_id); }
				return _notificationsDialog;
			}
		}

		private UnityAsset _outpostTroopSelectorDialog;

		[JsonIgnore]
		public UnityAsset outpostTroopSelectorDialog
		{
			get
			{
				if (_IsPropertyDirty(_outpostTroopSelectorDialog, outpostTroopSelectorDialog_id)) { _outpostTroopSelectorDialog = GetDb<GameConfig>().GetUnityAssetById(outpostTroopSelectorDialog_id); }
				return _outpostTroopSelectorDialog;
			}
		}

		private UnityAsset _playerLevelUpDialog;

		[JsonIgnore]
		public UnityAsset playerLevelUpDialog
		{
			get
			{
				if (_IsPropertyDirty(_playerLevelUpDialog, playerLevelUpDialog_id)) { _playerLevelUpDialog = GetDb<GameConfig>().GetUnityAssetById(playerLevelUpDialog_id); }
				return _playerLevelUpDialog;
			}
		}

		private UnityAsset _postBattleTroopView;

		[JsonIgnore]
		public UnityAsset postBattleTroopView
		{
			get
			{
				// Key 30 id. Only the id string survives a Write and Read round trip, and the new
				// instance looks the asset up again.
				if (_IsPropertyDirty(_postBattleTroopView, postBattleTroopView_id)) { _postBattleTroopView = GetDb<GameConfig>().GetUnityAssetById(postBattleTroopView_id); }
				return _postBattleTroopView;
			}
		}

		private UnityAsset _profileConflictConfirmDialog;

		[JsonIgnore]
		public UnityAsset profileConflictConfirmDialog
		{
			get
			{
				if (_IsPropertyDirty(_profileConflictConfirmDialog, profileConflictConfirmDialog_id)) { _profileConflictConfirmDialog = GetDb<GameConfig>().GetUnityAssetById(profileConflictConfirmDialog_id); }
				return _profileConflictConfirmDialog;
			}
		}

		private UnityAsset _profileConflictDialog;

		[JsonIgnore]
		public UnityAsset profileConflictDialog
		{
			get
			{
				// Key 32, one above profileConflictConfirmDialog's 31, even though the confirm
				// dialog is listed first here.
				if (_IsPropertyDirty(_profileConflictDialog, profileConflictDialog_id)) { _profileConflictDialog = GetDb<GameConfig>().GetUnityAssetById(profileConflictDialog_id); }
				return _profileConflictDialog;
			}
		}

		private UnityAsset _redeemPromoCodeDialog;

		[JsonIgnore]
		public UnityAsset redeemPromoCodeDialog
		{
			get
			{
				if (_IsPropertyDirty(_redeemPromoCodeDialog, redeemPromoCodeDialog_id)) { _redeemPromoCodeDialog = GetDb<GameConfig>().GetUnityAssetById(redeemPromoCodeDialog_id); }
				return _redeemPromoCodeDialog;
			}
		}

		private UnityAsset _replayAttackedHud;

		[JsonIgnore]
		public UnityAsset replayAttackedHud
		{
			get
			{
				// replayAttackedHud (key 34) and replayHud (key 35) resolve independently, so
				// setting one id leaves the other's cache untouched.
				if (_IsPropertyDirty(_replayAttackedHud, replayAttackedHud_id)) { _replayAttackedHud = GetDb<GameConfig>().GetUnityAssetById(replayAttackedHud_id); }
				return _replayAttackedHud;
			}
		}

		private UnityAsset _replayHud;

		[JsonIgnore]
		public UnityAsset replayHud
		{
			get
			{
				if (_IsPropertyDirty(_replayHud, replayHud_id)) { _replayHud = GetDb<GameConfig>().GetUnityAssetById(replayHud_id); }
				return _replayHud;
			}
		}

		private UnityAsset _reportOffenceDialog;

		[JsonIgnore]
		public UnityAsset reportOffenceDialog
		{
			get
			{
				// Key 36. The id is passed to GetUnityAssetById exactly as stored, with no
				// trimming or other change.
				if (_IsPropertyDirty(_reportOffenceDialog, reportOffenceDialog_id)) { _reportOffenceDialog = GetDb<GameConfig>().GetUnityAssetById(reportOffenceDialog_id); }
				return _reportOffenceDialog;
			}
		}

		private UnityAsset _rewardDialog;

		[JsonIgnore]
		public UnityAsset rewardDialog
		{
			get
			{
				if (_IsPropertyDirty(_rewardDialog, rewardDialog_id)) { _rewardDialog = GetDb<GameConfig>().GetUnityAssetById(rewardDialog_id); }
				return _rewardDialog;
			}
		}

		private UnityAsset _spaceBridgeBackground;

		[JsonIgnore]
		public UnityAsset spaceBridgeBackground
		{
			get
			{
				// Background art for key 38. A background and a dialog (key 39) go through the
				// same asset lookup.
				if (_IsPropertyDirty(_spaceBridgeBackground, spaceBridgeBackground_id)) { _spaceBridgeBackground = GetDb<GameConfig>().GetUnityAssetById(spaceBridgeBackground_id); }
				return _spaceBridgeBackground;
			}
		}

		private UnityAsset _spaceBridgeDialog;

		[JsonIgnore]
		public UnityAsset spaceBridgeDialog
		{
			get
			{
				if (_IsPropertyDirty(_spaceBridgeDialog, spaceBridgeDialog_id)) { _spaceBridgeDialog = GetDb<GameConfig>().GetUnityAssetById(spaceBridgeDialog_id); }
				return _spaceBridgeDialog;
			}
		}

		private UnityAsset _spaceshipDialog;

		[JsonIgnore]
		public UnityAsset spaceshipDialog
		{
			get
			{
				// Key 40. spaceshipOverlay follows at key 41 with its own cache field.
				if (_IsPropertyDirty(_spaceshipDialog, spaceshipDialog_id)) { _spaceshipDialog = GetDb<GameConfig>().GetUnityAssetById(spaceshipDialog_id); }
				return _spaceshipDialog;
			}
		}

		private UnityAsset _spaceshipOverlay;

		[JsonIgnore]
		public UnityAsset spaceshipOverlay
		{
			get
			{
				if (_IsPropertyDirty(_spaceshipOverlay, spaceshipOverlay_id)) { _spaceshipOverlay = GetDb<GameConfig>().GetUnityAssetById(spaceshipOverlay_id); }
				return _spaceshipOverlay;
			}
		}

		private UnityAsset _sparkRewardDialog;

		[JsonIgnore]
		public UnityAsset sparkRewardDialog
		{
			get
			{
				if (_IsPropertyDirty(_sparkRewardDialog, sparkRewardDialog_id)) { _sparkRewardDialog = GetDb<GameConfig>().GetUnityAssetById(sparkRewardDialog_id); }
				return _sparkRewardDialog;
			}
		}

		private UnityAsset _speechBubblePrefab;

		[JsonIgnore]
		public UnityAsset speechBubblePrefab
		{
			get
			{
				// Key 43 prefab. How many bubbles show and for how long come from speechBubbleMax
				// (key 68) and speechBubbleDuration (key 67), which are plain values with no
				// lookup.
				if (_IsPropertyDirty(_speechBubblePrefab, speechBubblePrefab_id)) { _speechBubblePrefab = GetDb<GameConfig>().GetUnityAssetById(speechBubblePrefab_id); }
				return _speechBubblePrefab;
			}
		}

		private UnityAsset _statTooltipPrefab;

		[JsonIgnore]
		public UnityAsset statTooltipPrefab
		{
			get
			{
				if (_IsPropertyDirty(_statTooltipPrefab, statTooltipPrefab_id)) { _statTooltipPrefab = GetDb<GameConfig>().GetUnityAssetById(statTooltipPrefab_id); }
				return _statTooltipPrefab;
			}
		}

		private UnityAsset _teamScreenBackground;

		[JsonIgnore]
		public UnityAsset teamScreenBackground
		{
			get
			{
				// Key 45. The private cache is assigned only inside this getter, and nothing else
				// in the class clears it.
				if (_IsPropertyDirty(_teamScreenBackground, teamScreenBackground_id)) { _teamScreenBackground = GetDb<GameConfig>().GetUnityAssetById(teamScreenBackground_id); }
				return _teamScreenBackground;
			}
		}

		private UnityAsset _threeDimensionalViewGreyscaleMaterial;

		[JsonIgnore]
		public UnityAsset threeDimensionalViewGreyscaleMaterial
		{
			get
			{
				// Key 46 material, returned as a UnityAsset like the prefabs around it.
				if (_IsPropertyDirty(_threeDimensionalViewGreyscaleMaterial, threeDimensionalViewGreyscaleMaterial_id)) { _threeDimensionalViewGreyscaleMaterial = GetDb<GameConfig>().GetUnityAssetById(threeDimensionalViewGreyscaleMaterial_id); }
				return _threeDimensionalViewGreyscaleMaterial;
			}
		}

		private UnityAsset _threeDimensionalViewOverrideMaterial;

		[JsonIgnore]
		public UnityAsset threeDimensionalViewOverrideMaterial
		{
			get
			{
				if (_IsPropertyDirty(_threeDimensionalViewOverrideMaterial, threeDimensionalViewOverrideMaterial_id)) { _threeDimensionalViewOverrideMaterial = GetDb<GameConfig>().GetUnityAssetById(threeDimensionalViewOverrideMaterial_id); }
				return _threeDimensionalViewOverrideMaterial;
			}
		}

		private UnityAsset _tooltipOverlayPrefab;

		[JsonIgnore]
		public UnityAsset tooltipOverlayPrefab
		{
			get
			{
				if (_IsPropertyDirty(_tooltipOverlayPrefab, tooltipOverlayPrefab_id)) { _tooltipOverlayPrefab = GetDb<GameConfig>().GetUnityAssetById(tooltipOverlayPrefab_id); }
				return _tooltipOverlayPrefab;
			}
		}

		private UnityAsset _troopDetailDialogPrefab;

		[JsonIgnore]
		public UnityAsset troopDetailDialogPrefab
		{
			get
			{
				// Key 49 id, one of five troop detail and troop grid assets at keys 49 to 53, each
				// cached separately.
				if (_IsPropertyDirty(_troopDetailDialogPrefab, troopDetailDialogPrefab_id)) { _troopDetailDialogPrefab = GetDb<GameConfig>().GetUnityAssetById(troopDetailDialogPrefab_id); }
				return _troopDetailDialogPrefab;
			}
		}

		private UnityAsset _troopGridDialog;

		[JsonIgnore]
		public UnityAsset troopGridDialog
		{
			get
			{
				if (_IsPropertyDirty(_troopGridDialog, troopGridDialog_id)) { _troopGridDialog = GetDb<GameConfig>().GetUnityAssetById(troopGridDialog_id); }
				return _troopGridDialog;
			}
		}

		private UnityAsset _troopGridGetMoreItem;

		[JsonIgnore]
		public UnityAsset troopGridGetMoreItem
		{
			get
			{
				// Key 51, using the same lazy pattern: GetDb<GameConfig>() is reached only when
				// _IsPropertyDirty returns true.
				if (_IsPropertyDirty(_troopGridGetMoreItem, troopGridGetMoreItem_id)) { _troopGridGetMoreItem = GetDb<GameConfig>().GetUnityAssetById(troopGridGetMoreItem_id); }
				return _troopGridGetMoreItem;
			}
		}

		private UnityAsset _troopGridItem;

		[JsonIgnore]
		public UnityAsset troopGridItem
		{
			get
			{
				if (_IsPropertyDirty(_troopGridItem, troopGridItem_id)) { _troopGridItem = GetDb<GameConfig>().GetUnityAssetById(troopGridItem_id); }
				return _troopGridItem;
			}
		}

		private UnityAsset _troopGridRemoveItem;

		[JsonIgnore]
		public UnityAsset troopGridRemoveItem
		{
			get
			{
				// Key 53 id, read and written as a string, not as an object.
				if (_IsPropertyDirty(_troopGridRemoveItem, troopGridRemoveItem_id)) { _troopGridRemoveItem = GetDb<GameConfig>().GetUnityAssetById(troopGridRemoveItem_id); }
				return _troopGridRemoveItem;
			}
		}

		private UnityAsset _troopUiAnimator;

		[JsonIgnore]
		public UnityAsset troopUiAnimator
		{
			get
			{
				if (_IsPropertyDirty(_troopUiAnimator, troopUiAnimator_id)) { _troopUiAnimator = GetDb<GameConfig>().GetUnityAssetById(troopUiAnimator_id); }
				return _troopUiAnimator;
			}
		}

		private UnityAsset _troopUpgradedDialog;

		[JsonIgnore]
		public UnityAsset troopUpgradedDialog
		{
			get
			{
				// Key 55. Up to workshopDialog at key 60, the getters follow the field order, so
				// keys rise by one from each getter to the next.
				if (_IsPropertyDirty(_troopUpgradedDialog, troopUpgradedDialog_id)) { _troopUpgradedDialog = GetDb<GameConfig>().GetUnityAssetById(troopUpgradedDialog_id); }
				return _troopUpgradedDialog;
			}
		}

		private UnityAsset _troopXpIcon;

		[JsonIgnore]
		public UnityAsset troopXpIcon
		{
			get
			{
				if (_IsPropertyDirty(_troopXpIcon, troopXpIcon_id)) { _troopXpIcon = GetDb<GameConfig>().GetUnityAssetById(troopXpIcon_id); }
				return _troopXpIcon;
			}
		}

		private UnityAsset _verifiedAllianceIcon;

		[JsonIgnore]
		public UnityAsset verifiedAllianceIcon
		{
			get
			{
				// Key 57 icon asset, resolved in exactly the same way as the dialog getters.
				if (_IsPropertyDirty(_verifiedAllianceIcon, verifiedAllianceIcon_id)) { _verifiedAllianceIcon = GetDb<GameConfig>().GetUnityAssetById(verifiedAllianceIcon_id); }
				return _verifiedAllianceIcon;
			}
		}

		private UnityAsset _warLeaderboard;

		[JsonIgnore]
		public UnityAsset warLeaderboard
		{
			get
			{
				if (_IsPropertyDirty(_warLeaderboard, warLeaderboard_id)) { _warLeaderboard = GetDb<GameConfig>().GetUnityAssetById(warLeaderboard_id); }
				return _warLeaderboard;
			}
		}

		private UnityAsset _warMapPrefab;

		[JsonIgnore]
		public UnityAsset warMapPrefab
		{
			get
			{
				// Key 59 map prefab. The alliance and kingdom maps at keys 4 and 25 use separate
				// ids.
				if (_IsPropertyDirty(_warMapPrefab, warMapPrefab_id)) { _warMapPrefab = GetDb<GameConfig>().GetUnityAssetById(warMapPrefab_id); }
				return _warMapPrefab;
			}
		}

		private UnityAsset _workshopDialog;

		[JsonIgnore]
		public UnityAsset workshopDialog
		{
			get
			{
				// Key 60, the last contiguous id. The three getters after it break the key order.
				if (_IsPropertyDirty(_workshopDialog, workshopDialog_id)) { _workshopDialog = GetDb<GameConfig>().GetUnityAssetById(workshopDialog_id); }
				return _workshopDialog;
			}
		}

		private UnityAsset _battleHud;

		[JsonIgnore]
		public UnityAsset battleHud
		{
			get
			{
				// Key 90 HUD. Its getter sits after workshopDialog here, although its field
				// follows speechBubbleMax.
				if (_IsPropertyDirty(_battleHud, battleHud_id)) { _battleHud = GetDb<GameConfig>().GetUnityAssetById(battleHud_id); }
				return _battleHud;
			}
		}

		private UnityAsset _visitHud;

		[JsonIgnore]
		public UnityAsset visitHud
		{
			get
			{
				// Key 91 HUD, the visit counterpart of battleHud, with its own cache.
				if (_IsPropertyDirty(_visitHud, visitHud_id)) { _visitHud = GetDb<GameConfig>().GetUnityAssetById(visitHud_id); }
				return _visitHud;
			}
		}

		private UnityAsset _techniqueUpgradeDialog;

		[JsonIgnore]
		public UnityAsset techniqueUpgradeDialog
		{
			get
			{
				// Key 80 dialog. Its getter comes last although its field is declared before
				// canvasHudConfig, so neither position matches the key order.
				if (_IsPropertyDirty(_techniqueUpgradeDialog, techniqueUpgradeDialog_id)) { _techniqueUpgradeDialog = GetDb<GameConfig>().GetUnityAssetById(techniqueUpgradeDialog_id); }
				return _techniqueUpgradeDialog;
			}
		}

		/// <summary>
		/// Handles one key from the input: each case reads the value type its field needs and
		/// assigns it. The read method for a key must therefore match what Write emits for that
		/// key.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			// A key that appears twice leaves the later value, and arrays and the nested object
			// are replaced whole, never merged.
			switch (_key)
			{
			// Keys 1 to 60 go to the id fields in declaration order. Renumbering any case needs
			// the same change in Write.
			case 1: TroopSelectViewPrefab_id = _input.ReadString(); break;
			case 2: WorkshopPromptPrefab_id = _input.ReadString(); break;
			case 3: allianceInfoDialog_id = _input.ReadString(); break;
			case 4: allianceMapPrefab_id = _input.ReadString(); break;
			case 5: allianceProjectCompleteDialog_id = _input.ReadString(); break;
			case 6: armouryBackground_id = _input.ReadString(); break;
			case 7: armouryDialog_id = _input.ReadString(); break;
			case 8: battleSelectDialog_id = _input.ReadString(); break;
			case 9: blacksmithOverlay_id = _input.ReadString(); break;
			case 10: blacksmithUpgradingContextImg_id = _input.ReadString(); break;
			case 11: boostAsset_id = _input.ReadString(); break;
			case 12: canvasHud_id = _input.ReadString(); break;
			case 13: changeNameDialog_id = _input.ReadString(); break;
			case 14: chestDialog_id = _input.ReadString(); break;
			case 15: chestIcon_id = _input.ReadString(); break;
			case 16: consolidatedRewardDialogPrefab_id = _input.ReadString(); break;
			case 17: customJapanFont_id = _input.ReadString(); break;
			case 18: defaultTooltipPrefab_id = _input.ReadString(); break;
			case 19: diamondConfirmDialog_id = _input.ReadString(); break;
			case 20: findAllianceDialog_id = _input.ReadString(); break;
			case 21: flagSelectorUI_id = _input.ReadString(); break;
			case 22: hubDialog_id = _input.ReadString(); break;
			case 23: inventoryDialog_id = _input.ReadString(); break;
			case 24: kingdomLockedDialog_id = _input.ReadString(); break;
			case 25: kingdomMapPrefab_id = _input.ReadString(); break;
			case 26: leagueChangedDialog_id = _input.ReadString(); break;
			case 27: notificationsDialog_id = _input.ReadString(); break;
			case 28: outpostTroopSelectorDialog_id = _input.ReadString(); break;
			case 29: playerLevelUpDialog_id = _input.ReadString(); break;
			case 30: postBattleTroopView_id = _input.ReadString(); break;
			case 31: profileConflictConfirmDialog_id = _input.ReadString(); break;
			case 32: profileConflictDialog_id = _input.ReadString(); break;
			case 33: redeemPromoCodeDialog_id = _input.ReadString(); break;
			case 34: replayAttackedHud_id = _input.ReadString(); break;
			case 35: replayHud_id = _input.ReadString(); break;
			case 36: reportOffenceDialog_id = _input.ReadString(); break;
			case 37: rewardDialog_id = _input.ReadString(); break;
			case 38: spaceBridgeBackground_id = _input.ReadString(); break;
			case 39: spaceBridgeDialog_id = _input.ReadString(); break;
			case 40: spaceshipDialog_id = _input.ReadString(); break;
			case 41: spaceshipOverlay_id = _input.ReadString(); break;
			case 42: sparkRewardDialog_id = _input.ReadString(); break;
			case 43: speechBubblePrefab_id = _input.ReadString(); break;
			case 44: statTooltipPrefab_id = _input.ReadString(); break;
			case 45: teamScreenBackground_id = _input.ReadString(); break;
			case 46: threeDimensionalViewGreyscaleMaterial_id = _input.ReadString(); break;
			case 47: threeDimensionalViewOverrideMaterial_id = _input.ReadString(); break;
			case 48: tooltipOverlayPrefab_id = _input.ReadString(); break;
			case 49: troopDetailDialogPrefab_id = _input.ReadString(); break;
			case 50: troopGridDialog_id = _input.ReadString(); break;
			case 51: troopGridGetMoreItem_id = _input.ReadString(); break;
			case 52: troopGridItem_id = _input.ReadString(); break;
			case 53: troopGridRemoveItem_id = _input.ReadString(); break;
			case 54: troopUiAnimator_id = _input.ReadString(); break;
			case 55: troopUpgradedDialog_id = _input.ReadString(); break;
			case 56: troopXpIcon_id = _input.ReadString(); break;
			case 57: verifiedAllianceIcon_id = _input.ReadString(); break;
			case 58: warLeaderboard_id = _input.ReadString(); break;
			case 59: warMapPrefab_id = _input.ReadString(); break;
			case 60: workshopDialog_id = _input.ReadString(); break;
			// Key 61 builds a new CanvasHudConfig from the nested data, replacing any earlier
			// instance.
			case 61: canvasHudConfig = (CanvasHudConfig)_input.ReadObject(typeof(CanvasHudConfig)); break;
			// Bool under key 62. Write sends it only when true.
			case 62: hideKeyboardInputPreview = _input.ReadBool(); break;
			case 63: lockedTroopMaterial = (FactionPrefab[])_input.ReadObjects(typeof(FactionPrefab)); break;
			case 64: resourceAnimation = _input.ReadFloat(); break;
			// Uses the ReadAndCreate factory, so BaseAction.ReadAndCreate builds each element.
			case 65: resumeBattleActions = (BaseAction[])_input.ReadObjects(typeof(BaseAction), BaseAction.ReadAndCreate); break;
			case 66: rewardDialogsByType = (RewardDialogByType[])_input.ReadObjects(typeof(RewardDialogByType)); break;
			case 67: speechBubbleDuration = _input.ReadFloat(); break;
			// ReadIntZ here pairs with WriteZ in Write for key 68.
			case 68: speechBubbleMax = _input.ReadIntZ(); break;
			// Keys 69 to 79 have no case. Key 80 holds the technique dialog id.
			case 80: techniqueUpgradeDialog_id = _input.ReadString(); break;
			// Keys 90 and 91 carry the two HUD ids.
			case 90: battleHud_id = _input.ReadString(); break;
			case 91: visitHud_id = _input.ReadString(); break;
			// Key 100 replaces the whole extensions array with the pairs read.
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			// Keys with no case, such as 69, 85 or 101, are skipped, so their data is not kept and
			// the next Write leaves it out.
			default: _input.Skip(); break;
			}
		}

		/// <summary>
		/// Writes keys in ascending order, using the same numbers as ReadKey. It leaves out every
		/// value equal to its initializer, except the arrays, which are checked only for null.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			// Example: with only hubDialog_id set, the output holds a key 22 entry followed by
			// keys 63, 65, 66 and 100. Those four arrays start empty rather than null, so they are
			// always written.
			if (!string.IsNullOrEmpty(TroopSelectViewPrefab_id)) { _output.Write(1, TroopSelectViewPrefab_id); }
			if (!string.IsNullOrEmpty(WorkshopPromptPrefab_id)) { _output.Write(2, WorkshopPromptPrefab_id); }
			if (!string.IsNullOrEmpty(allianceInfoDialog_id)) { _output.Write(3, allianceInfoDialog_id); }
			if (!string.IsNullOrEmpty(allianceMapPrefab_id)) { _output.Write(4, allianceMapPrefab_id); }
			if (!string.IsNullOrEmpty(allianceProjectCompleteDialog_id)) { _output.Write(5, allianceProjectCompleteDialog_id); }
			if (!string.IsNullOrEmpty(armouryBackground_id)) { _output.Write(6, armouryBackground_id); }
			if (!string.IsNullOrEmpty(armouryDialog_id)) { _output.Write(7, armouryDialog_id); }
			if (!string.IsNullOrEmpty(battleSelectDialog_id)) { _output.Write(8, battleSelectDialog_id); }
			if (!string.IsNullOrEmpty(blacksmithOverlay_id)) { _output.Write(9, blacksmithOverlay_id); }
			if (!string.IsNullOrEmpty(blacksmithUpgradingContextImg_id)) { _output.Write(10, blacksmithUpgradingContextImg_id); }
			if (!string.IsNullOrEmpty(boostAsset_id)) { _output.Write(11, boostAsset_id); }
			if (!string.IsNullOrEmpty(canvasHud_id)) { _output.Write(12, canvasHud_id); }
			if (!string.IsNullOrEmpty(changeNameDialog_id)) { _output.Write(13, changeNameDialog_id); }
			if (!string.IsNullOrEmpty(chestDialog_id)) { _output.Write(14, chestDialog_id); }
			if (!string.IsNullOrEmpty(chestIcon_id)) { _output.Write(15, chestIcon_id); }
			if (!string.IsNullOrEmpty(consolidatedRewardDialogPrefab_id)) { _output.Write(16, consolidatedRewardDialogPrefab_id); }
			if (!string.IsNullOrEmpty(customJapanFont_id)) { _output.Write(17, customJapanFont_id); }
			if (!string.IsNullOrEmpty(defaultTooltipPrefab_id)) { _output.Write(18, defaultTooltipPrefab_id); }
			if (!string.IsNullOrEmpty(diamondConfirmDialog_id)) { _output.Write(19, diamondConfirmDialog_id); }
			if (!string.IsNullOrEmpty(findAllianceDialog_id)) { _output.Write(20, findAllianceDialog_id); }
			if (!string.IsNullOrEmpty(flagSelectorUI_id)) { _output.Write(21, flagSelectorUI_id); }
			if (!string.IsNullOrEmpty(hubDialog_id)) { _output.Write(22, hubDialog_id); }
			if (!string.IsNullOrEmpty(inventoryDialog_id)) { _output.Write(23, inventoryDialog_id); }
			if (!string.IsNullOrEmpty(kingdomLockedDialog_id)) { _output.Write(24, kingdomLockedDialog_id); }
			if (!string.IsNullOrEmpty(kingdomMapPrefab_id)) { _output.Write(25, kingdomMapPrefab_id); }
			if (!string.IsNullOrEmpty(leagueChangedDialog_id)) { _output.Write(26, leagueChangedDialog_id); }
			if (!string.IsNullOrEmpty(notificationsDialog_id)) { _output.Write(27, notificationsDialog_id); }
			if (!string.IsNullOrEmpty(outpostTroopSelectorDialog_id)) { _output.Write(28, outpostTroopSelectorDialog_id); }
			if (!string.IsNullOrEmpty(playerLevelUpDialog_id)) { _output.Write(29, playerLevelUpDialog_id); }
			if (!string.IsNullOrEmpty(postBattleTroopView_id)) { _output.Write(30, postBattleTroopView_id); }
			if (!string.IsNullOrEmpty(profileConflictConfirmDialog_id)) { _output.Write(31, profileConflictConfirmDialog_id); }
			if (!string.IsNullOrEmpty(profileConflictDialog_id)) { _output.Write(32, profileConflictDialog_id); }
			if (!string.IsNullOrEmpty(redeemPromoCodeDialog_id)) { _output.Write(33, redeemPromoCodeDialog_id); }
			if (!string.IsNullOrEmpty(replayAttackedHud_id)) { _output.Write(34, replayAttackedHud_id); }
			if (!string.IsNullOrEmpty(replayHud_id)) { _output.Write(35, replayHud_id); }
			if (!string.IsNullOrEmpty(reportOffenceDialog_id)) { _output.Write(36, reportOffenceDialog_id); }
			if (!string.IsNullOrEmpty(rewardDialog_id)) { _output.Write(37, rewardDialog_id); }
			if (!string.IsNullOrEmpty(spaceBridgeBackground_id)) { _output.Write(38, spaceBridgeBackground_id); }
			if (!string.IsNullOrEmpty(spaceBridgeDialog_id)) { _output.Write(39, spaceBridgeDialog_id); }
			if (!string.IsNullOrEmpty(spaceshipDialog_id)) { _output.Write(40, spaceshipDialog_id); }
			if (!string.IsNullOrEmpty(spaceshipOverlay_id)) { _output.Write(41, spaceshipOverlay_id); }
			if (!string.IsNullOrEmpty(sparkRewardDialog_id)) { _output.Write(42, sparkRewardDialog_id); }
			if (!string.IsNullOrEmpty(speechBubblePrefab_id)) { _output.Write(43, speechBubblePrefab_id); }
			if (!string.IsNullOrEmpty(statTooltipPrefab_id)) { _output.Write(44, statTooltipPrefab_id); }
			if (!string.IsNullOrEmpty(teamScreenBackground_id)) { _output.Write(45, teamScreenBackground_id); }
			if (!string.IsNullOrEmpty(threeDimensionalViewGreyscaleMaterial_id)) { _output.Write(46, threeDimensionalViewGreyscaleMaterial_id); }
			if (!string.IsNullOrEmpty(threeDimensionalViewOverrideMaterial_id)) { _output.Write(47, threeDimensionalViewOverrideMaterial_id); }
			if (!string.IsNullOrEmpty(tooltipOverlayPrefab_id)) { _output.Write(48, tooltipOverlayPrefab_id); }
			if (!string.IsNullOrEmpty(troopDetailDialogPrefab_id)) { _output.Write(49, troopDetailDialogPrefab_id); }
			if (!string.IsNullOrEmpty(troopGridDialog_id)) { _output.Write(50, troopGridDialog_id); }
			if (!string.IsNullOrEmpty(troopGridGetMoreItem_id)) { _output.Write(51, troopGridGetMoreItem_id); }
			if (!string.IsNullOrEmpty(troopGridItem_id)) { _output.Write(52, troopGridItem_id); }
			if (!string.IsNullOrEmpty(troopGridRemoveItem_id)) { _output.Write(53, troopGridRemoveItem_id); }
			if (!string.IsNullOrEmpty(troopUiAnimator_id)) { _output.Write(54, troopUiAnimator_id); }
			if (!string.IsNullOrEmpty(troopUpgradedDialog_id)) { _output.Write(55, troopUpgradedDialog_id); }
			if (!string.IsNullOrEmpty(troopXpIcon_id)) { _output.Write(56, troopXpIcon_id); }
			if (!string.IsNullOrEmpty(verifiedAllianceIcon_id)) { _output.Write(57, verifiedAllianceIcon_id); }
			if (!string.IsNullOrEmpty(warLeaderboard_id)) { _output.Write(58, warLeaderboard_id); }
			if (!string.IsNullOrEmpty(warMapPrefab_id)) { _output.Write(59, warMapPrefab_id); }
			if (!string.IsNullOrEmpty(workshopDialog_id)) { _output.Write(60, workshopDialog_id); }
			// The nested object at key 61 is written only when it is set, as one nested value.
			if (canvasHudConfig != null) { _output.Write(61, canvasHudConfig); }
			// Emitted only when true, matching the read side, where a missing key leaves false.
			if (hideKeyboardInputPreview != false) { _output.Write(62, hideKeyboardInputPreview); }
			if (lockedTroopMaterial != null) { _output.Write(63, lockedTroopMaterial); }
			// -0f equals 0f, so it is also omitted and reads back as 0f.
			if (resourceAnimation != 0f) { _output.Write(64, resourceAnimation); }
			if (resumeBattleActions != null) { _output.Write(65, resumeBattleActions); }
			if (rewardDialogsByType != null) { _output.Write(66, rewardDialogsByType); }
			if (speechBubbleDuration != 0f) { _output.Write(67, speechBubbleDuration); }
			// Zero is omitted, and a fresh instance reads it back as 0.
			if (speechBubbleMax != 0) { _output.WriteZ(68, speechBubbleMax); }
			// Key 80 goes after 68 and before 90, keeping the output in ascending key order.
			if (!string.IsNullOrEmpty(techniqueUpgradeDialog_id)) { _output.Write(80, techniqueUpgradeDialog_id); }
			if (!string.IsNullOrEmpty(battleHud_id)) { _output.Write(90, battleHud_id); }
			if (!string.IsNullOrEmpty(visitHud_id)) { _output.Write(91, visitHud_id); }
			// Written whenever it is not null, so the default empty array always produces a key
			// 100 entry.
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}

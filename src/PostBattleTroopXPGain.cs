/*
 * Animates a troop's XP bar after a battle as a widget floating over the troop's 3D model. Setup
 * rolls any whole levels the stored XP already covers into the current level, picks the progress
 * or max panel, and holds the earned XP in xpLeft; nothing moves until StartUpdate. Each Update
 * then moves a frame-time-scaled slice from xpLeft into xpCurrent, levelling up when it reaches
 * the cost, switching to the level-up or max panel and playing effects. When the animation stops
 * it starts the return-time countdown and raises OnFinishedUpdate. LateUpdate keeps the widget
 * over the transform given to Track.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class PostBattleTroopXPGain : MonoBehaviour {
	[SerializeField]
	private UILabel xpLabel;
	
	[SerializeField]
	private GameObject xpPanel;
	
	[SerializeField]
	private BarSymbol xpBar;
	
	[SerializeField]
	private UILabel xpToNextLevel;
	
	[SerializeField]
	private GameObject upgradeRequiredObject;
	
	[SerializeField]
	private XPPanel ProgressPanel;
	
	[SerializeField]
	private XPPanel LevelUpPanel;
	
	[SerializeField]
	private XPPanel MaxReachedPanel;
	/// <summary>
	/// The panel that receives bar updates; only SetUpPanel assigns it.
	/// </summary>
	private XPPanel currentPanel;
	
	[SerializeField]
	private UILabel readyTimeLabel;
	/// <summary>
	/// Target of the countdown label; null means no countdown is running.
	/// </summary>
	private DateTime? readyTime;
	
	private TroopTemplate currentTroopTemplate;
	private TroopTemplate nextTroopTemplate;
	private int xpCurrent;
	private bool showXPDetails;
	private bool fastForward;
	private Transform TrackingTransform;
	private Camera TrackingCamera;
	private bool updating;
	private float xpPerSecond;
	/// <summary>
	/// Lets the model's level-up animation play once per Setup even across several level-ups, while
	/// the VFX and sound repeat each time.
	/// </summary>
	private bool hasAlreadyPlayedLevelUp;
	/// <summary>
	/// Earned XP not yet moved onto the bar.
	/// </summary>
	private int xpLeft;
	
	public Troop3DContainer Troop3DContainer {
		get;
		set;
	}
		
	public event Action<PostBattleTroopXPGain> OnFinishedUpdate;
	
	private void Awake() {
		GameObjectUtils.SetActiveIfExists(ProgressPanel, false);
		GameObjectUtils.SetActiveIfExists(LevelUpPanel, false);
		GameObjectUtils.SetActiveIfExists(MaxReachedPanel, false);
	}

	public void Setup(TroopLevelTO troopLevel, int xpEarned, bool showXP) {
		// Resets all animation state so the same component can be set up again for another troop.
		currentTroopTemplate = nextTroopTemplate = null;
		readyTime = null;
		hasAlreadyPlayedLevelUp = false;
		updating = false;
		fastForward = false;
		xpPerSecond = 0;
		showXPDetails = showXP;
		xpLeft = xpEarned;
		GameObjectUtils.SetActiveIfExists(ProgressPanel, true);
		GameObjectUtils.SetActiveIfExists(LevelUpPanel, false);
		GameObjectUtils.SetActiveIfExists(MaxReachedPanel, false);
		GameObjectUtils.SetActiveIfExists(readyTimeLabel, false);
		
		// With showXP false, as the TroopTemplate overload passes, or an unknown troop id, every
		// panel is hidden.
		if (showXPDetails && troopLevel != null) {
			currentTroopTemplate = Config.Shared.GetTroopById(troopLevel.troopId);
			if (currentTroopTemplate != null) {
				nextTroopTemplate = TroopUtils.GetNextLevel(currentTroopTemplate);
				var xp = EnsureXPIsResolved(troopLevel);
				// A missing next level or one with a troopStage counts as capped here; the bar is
				// pinned with xpCurrent 1 and no animation runs.
				if (nextTroopTemplate == null || nextTroopTemplate.troopStage != null) {
					SetUpPanel(MaxReachedPanel, currentTroopTemplate, null);
					xpCurrent = 1;
				} else {
					xpCurrent = xp;
					SetUpXPPerSecond();
					SetUpPanel(ProgressPanel, currentTroopTemplate, nextTroopTemplate);
					
					if (currentPanel != null) {
						// The base value is the share of the level cost held at setup, e.g. 300 of
						// 1000 gives 0.3.
						currentPanel.SetBaseXP((float)xpCurrent / (float)nextTroopTemplate.xpRequired);
					}
					UpdateProgress();
				}
			} else {
				SetUpPanel(null, null, null);
			}
		} else {
			SetUpPanel(null, null, null);
		}
	}
	
	/// <summary>
	/// Walks currentTroopTemplate and nextTroopTemplate forward while the stored XP pays for the
	/// next level, returning the remainder; e.g. xp 1500 with costs 1000 then 800 steps once and
	/// returns 500. Returns 0 when already capped.
	/// </summary>
	private int EnsureXPIsResolved(TroopLevelTO troopLevel) {
		var xp = troopLevel.xp;
		if (this.nextTroopTemplate == null || this.nextTroopTemplate.troopStage != null) {
			return 0;
		}
		while (this.nextTroopTemplate != null && this.nextTroopTemplate.troopStage == null && xp >= this.nextTroopTemplate.xpRequired) {
			xp -= this.nextTroopTemplate.xpRequired;
			this.currentTroopTemplate = this.nextTroopTemplate;
			this.nextTroopTemplate = TroopUtils.GetNextLevel(this.currentTroopTemplate);
		}
		return xp;
	}
	
	public void Setup(TroopTemplate troop) {
		var troopLevel = Session.Instance.Profile.Troops.GetTroopLevelByTroopId(troop.id);
		this.Setup(troopLevel, 0, false);
	}
	
	/// <summary>
	/// Hides all three panels first so at most one stays active; a null panel or template leaves
	/// them all hidden and currentPanel unchanged.
	/// </summary>
	public void SetUpPanel(XPPanel panel, TroopTemplate troopTemplate, TroopTemplate nextTroopTemplate) {
		GameObjectUtils.SetActiveIfExists(ProgressPanel, false);
		GameObjectUtils.SetActiveIfExists(LevelUpPanel, false);
		GameObjectUtils.SetActiveIfExists(MaxReachedPanel, false);
		
		if (panel != null && troopTemplate != null) {
			panel.SetTroopTemplate(troopTemplate);
			if (nextTroopTemplate != null) {
				panel.SetNextLevel(nextTroopTemplate.level);
			}
			
			panel.gameObject.SetActive(true);
			currentPanel = panel;
			GameObjectUtils.SetActiveIfExists(upgradeRequiredObject, TroopUtils.GetNextLevel(troopTemplate) != null);
		}
	}
	
	private void SetUpXPPerSecond() {
		// Rate is the cost times the scaled fill speed, when positive, plus a flat rate; e.g. cost
		// 1000, scaled 0.5, flat 100 gives 600 XP/s. It is recomputed per level because costs
		// differ.
		this.xpPerSecond = GameFeatures.Instance.XPBar_ScaledFillSpeed <= 0 ? 0 : (nextTroopTemplate.xpRequired * GameFeatures.Instance.XPBar_ScaledFillSpeed);
		this.xpPerSecond += GameFeatures.Instance.XPBar_ExperiencePerSecond;
	}

	private void Update() {
		if (readyTimeLabel != null && readyTime != null) {
			var readyTimeSpan = readyTime.Value - ServerTime.Instance.GetCurrentTime();
			if (readyTimeSpan > TimeSpan.Zero) {
				readyTimeLabel.text = DateUtils.CreateFriendlyTimeSpanString(readyTimeSpan, string.Empty);
				GameObjectUtils.SetActiveIfExists(readyTimeLabel, true);
			} else {
				readyTime = null;
				readyTimeLabel.text = string.Empty;
				GameObjectUtils.SetActiveIfExists(readyTimeLabel, false);
			}
		}
		
		// Captures the state before this frame so the end is detected on exactly the frame
		// updating turns false.
		bool wasUpdating = updating;
		// A capped or zero-cost next level ends the animation at once.
		if (updating && showXPDetails && nextTroopTemplate != null && nextTroopTemplate.troopStage == null && nextTroopTemplate.xpRequired > 0) {
			if (xpLeft > 0) {
				bool didLevelUp = false;
				if (xpToNextLevel != null) {
					xpToNextLevel.text = Lang.Tran("xp-left-to-next-level", "amount", (nextTroopTemplate.xpRequired - xpCurrent).ToString(), "[amount] XP TO NEXT LEVEL");
				}
				
				float xpPerSmallUpdate = fastForward ? xpPerSecond * GameFeatures.Instance.XPBar_FastForwardSpeed : xpPerSecond;
				// At least 1 XP per frame so slow rates still finish; e.g. 600 XP/s over a 0.016 s
				// frame moves 10.
				var stateXP = Mathf.Max(Mathf.RoundToInt(xpPerSmallUpdate * Time.deltaTime), 1);
				xpLeft -= stateXP;
				// Any overshoot is handed back, so no more than xpLeft is ever moved.
				if (xpLeft < 0) {
					stateXP += xpLeft;
					xpLeft = 0;
				}
				xpCurrent += stateXP;
				// Clamped to the cost, so the level-up check sees an exact zero; any surplus XP
				// is returned to xpLeft for the next level.
				if (xpCurrent > nextTroopTemplate.xpRequired) {
					xpLeft += xpCurrent - nextTroopTemplate.xpRequired;
					xpCurrent = nextTroopTemplate.xpRequired;
				}
				didLevelUp = CheckLevelUp();
				
				if (didLevelUp) {
					TriggerLevelUpEffect();
				}
				UpdateProgress();
			} else {
				updating = false;
			}
		} else {
			updating = false;
		}
		
		// Also fires when StartUpdate was called but the guard above failed, since updating still
		// goes from true to false.
		if (wasUpdating != this.updating && !this.updating) {
			UpdateReturnTime();
			
			if (OnFinishedUpdate != null) {
				OnFinishedUpdate(this);
			}
		}
	}
	
	private void UpdateReturnTime() {
		if (readyTimeLabel != null && currentTroopTemplate != null) {
			readyTimeLabel.text = string.Empty;
			
			if (TroopReturnTimePrototype.IsReturnTimeEnabled() && !TroopReturnTimePrototype.CanTroopBeUsed(this.currentTroopTemplate.troopUpgradePath)) {
				this.readyTime = ServerTime.Instance.GetCurrentTime() + TroopReturnTimePrototype.TimeRemainingForTroop(this.currentTroopTemplate.troopUpgradePath);
				GameObjectUtils.SetActiveIfExists(readyTimeLabel, true);
			}
		}
	}
	
	private void UpdateProgress() {
		if (currentPanel != null && nextTroopTemplate != null) {
			// The secondary bar marks where this level's fill will end: e.g. 200 held plus 900
			// left against a cost of 1000 gives 1000.
			var max = Mathf.Min(nextTroopTemplate.xpRequired, xpCurrent + xpLeft);
			currentPanel.SetNewXP(xpCurrent, nextTroopTemplate.xpRequired, max);
		}
	}
	
	public virtual void Track(Troop3DContainer troop3dContainer, Camera camera) {
		this.Troop3DContainer = troop3dContainer;
		this.TrackingTransform = troop3dContainer.transform;
		this.TrackingCamera = camera;
	}
	
	protected virtual void LateUpdate() {
		if (this.TrackingTransform != null && this.TrackingCamera != null) {
			// Runs after every Update so the widget follows the model's latest position.
			this.transform.position = TileViewUtils.UIPositionFromView(this.TrackingCamera, this.TrackingTransform.position, this.transform);
		}
	}
	
	public void StartUpdate() {
		updating = true;
	}
	
	public void SetFastForward(bool state) {
		fastForward = state;
	}
	
	private bool CheckLevelUp() {
		// Holds xpCurrent minus the cost; because Update clamps xpCurrent to the cost, it is 0 on
		// a level-up.
		var newLevel = xpCurrent - nextTroopTemplate.xpRequired;		
		if (newLevel >= 0) {
			currentTroopTemplate = nextTroopTemplate;
			nextTroopTemplate = TroopUtils.GetNextLevel(nextTroopTemplate);
			// Reaching a capped level pins the bar, drops any XP left and returns false, so no
			// level-up effect plays for that step.
			if (nextTroopTemplate == null || nextTroopTemplate.troopStage != null) {
				SetUpPanel(MaxReachedPanel, currentTroopTemplate, null);
				xpCurrent = 1;
				xpLeft = 0;
				return false;
			}
			SetUpXPPerSecond();
			SetUpPanel(LevelUpPanel, currentTroopTemplate, nextTroopTemplate);
			xpCurrent = newLevel;
			return true;
		}
		
		return false;
	}
	
	private void TriggerLevelUpEffect() {
		if (this.Troop3DContainer != null) {
			// The VFX and sound play on every level-up; the model animation only the first time.
			var imTeh = this.Troop3DContainer.GetComponent<TroopSelectorVfxSwitcher>();
			if (imTeh != null) {
				imTeh.TriggerLevelUpEffect();
			}
			if (!hasAlreadyPlayedLevelUp) {
				this.Troop3DContainer.PlayLevelledUp();
				hasAlreadyPlayedLevelUp = true;
			}
		}
		Sound.PostEvent(TroopUtils.LEVEL_UP_SFX, null);
	}
}

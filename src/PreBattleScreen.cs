/*
 * Shows the versus screen before a battle. It lists the defender's name, alliance or campaign
 * title, faction and role line with any defensive HP bonus, and avatar, plus the rewards for
 * winning and the attacker's first shuttle of troops. Show reuses the instance held in the static
 * field when there is one; otherwise it adds a dialog from a prefab that is loaded on demand and
 * cached. Update reports Finished when the intro animation stops or a tap skips it. FadeOut fades
 * the panels and destroys the dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq.Expressions;
using Holoville.HOTween;
using com.torvinex.wolf.config;

public class PreBattleScreen : BaseDialog
{
	private static PreBattleScreen instance;

	public float MinimumDisplayTime = 5f;

	[SerializeField]
	private const string PREFAB_RESOURCE = "UI/dialogs/PreBattle";

	[SerializeField]
	private UILabel Name;

	[SerializeField]
	private UILabel Alliance;

	[SerializeField]
	private GameObject AlliancePanel;

	[SerializeField]
	private UILabel Role;

	[SerializeField]
	private BattleResultRewards rewardArea;

	[SerializeField]
	private EmblemSymbol avatar;

	[SerializeField]
	private GameObject avatarFrame;

	[SerializeField]
	private GameObject playerBar;

	[SerializeField]
	private UIWidget troopPanel;

	private Animation animation;

	[SerializeField]
	private PostBattleTroopXPGain TroopPrefab;

	[SerializeField]
	private SAPooledUITable TroopGrid;

	/// <summary>
	/// Once set by a press in Update it stays true.
	/// </summary>
	public bool Skipped { get; private set; }

	/// <summary>
	/// True once the animation component is missing, its clip has stopped, or the player has
	/// skipped.
	/// </summary>
	public bool Finished { get; private set; }

	protected override void Start()
	{
		base.Start();
		this.animation = base.GetComponent<Animation>();
		Analytics.TrackEvent("app.view", "app_funnel_page", "battleIntro");
	}

	/// <summary>
	/// A skip plays the clip at five times normal speed and reports Finished at once, so callers
	/// need not wait for the faster playback to end.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		if (Input.GetMouseButtonDown(0))
		{
			this.Skipped = true;
		}
		if (this.animation != null)
		{
			if (!this.animation.isPlaying)
			{
				this.Finished = true;
			}
			else if (this.Skipped)
			{
				this.animation[this.animation.clip.name].normalizedSpeed = 5f;
				this.Finished = true;
			}
		}
		else
		{
			this.Finished = true;
		}
	}

	public void FadeOut()
	{
		// The implicit bool check catches an already destroyed Unity object, so a late FadeOut
		// call does nothing.
		if (!this)
		{
			return;
		}
		Sound.PostEvent("vs_whoosh_out", null, false);
		if (troopPanel != null)
		{
			// The troop panel and the dialog panel fade to zero alpha over one second; the game
			// object is destroyed only through the UIPanel tween's completion.
			HOTween.To(troopPanel, 1f, new TweenParms().Prop("alpha", 0.0f));
		}
		GameObjectUtils.SetActiveIfExists(TroopGrid, false);
		UIPanel panel = base.GetComponent<UIPanel>();
		if (panel)
		{
			HOTween.To(panel, 1f, new TweenParms().Prop("alpha", 0.0f).OnComplete(delegate
			{
				// Checked again because the object may have been destroyed while the tween ran.
				if (this)
				{
					UnityEngine.Object.Destroy(base.gameObject);
				}
			}));
		}
	}

	private void Set(BattleWorldSetup setup)
	{
		// A null setup hides every field instead of filling them in.
		if (setup == null)
		{
			this.SetUpUnknownContent();
			return;
		}
		this.SetEverythingActive(true);
		WorldPlayerInfo defender = setup.Defender;
		if (defender != null)
		{
			if (Name)
			{
				Name.text = defender.Name;
			}
			// Uses the defender's alliance name when there is one; in a campaign battle without an
			// alliance, the player node group's title is used instead.
			string allianceText = (defender.Alliance == null) ? string.Empty : defender.Alliance.Name;
			if (string.IsNullOrEmpty(allianceText) && setup is CampaignWorldSetup)
			{
				PlayerCampaignNode playerNode = (setup as CampaignWorldSetup).PlayerNode;
				if (playerNode != null && playerNode.Group != null)
				{
					allianceText = CampaignUtils.GetTitle(playerNode.Group.GroupTemplate);
				}
			}
			if (Alliance)
			{
				Alliance.text = allianceText;
			}
			GameObjectUtils.SetActiveIfExists(this.AlliancePanel, !string.IsNullOrEmpty(allianceText));
			if (this.Role)
			{
				// Only non-campaign battles get the role line; a nonzero DefensiveHpMultiplier
				// adds a bonus suffix formatted through StringUtils.Percent.
				if (!(setup is CampaignWorldSetup))
				{
					string bonusSuffix = string.Empty;
					if (defender.Perks != null)
					{
						float modifierValue = defender.Perks.GetModifierValue(com.torvinex.wolf.config.PerkModifierType.DefensiveHpMultiplier, 0f);
						if (modifierValue != 0f)
						{
							bonusSuffix = " " + Lang.Tran("defender-bonus-amount", "bonusPercent", StringUtils.Percent(modifierValue, "###"), "Defender +[bonusPercent]% HP");
						}
					}
					Dictionary<string, string> headerArgs = new Dictionary<string, string>();
					if (defender.Faction != null && defender.Faction.Faction != null)
					{
						headerArgs["faction"] = Lang.Tran(defender.Faction.Faction.name, null);
					}
					if (defender.Profile != null)
					{
						// The role is empty when the defender has no alliance membership.
						headerArgs["role"] = ((defender.Profile.AllianceMembership == null) ? string.Empty : AllianceUtils.GetLocalisedRoleSingular(defender.Profile.AllianceMembership.Role.id, false));
					}
					this.Role.text = Lang.Tran("pre-battle-role-header", headerArgs, "Intercepting [faction] [role]") + bonusSuffix;
				}
				else
				{
					this.Role.gameObject.SetActive(false);
				}
			}
			if (this.avatar != null && defender.Profile != null)
			{
				this.avatar.Setup(defender.Profile);
			}
			// The avatar frame is hidden for campaign battles.
			GameObjectUtils.SetActiveIfExists(this.avatarFrame, !(setup is CampaignWorldSetup));
		}
		if (this.rewardArea != null)
		{
			this.rewardArea.SetUpToWin(setup);
		}
		WorldPlayerInfo attacker = setup.Attacker;
		// Only the first shuttle's troops are listed, and none when the attacker has no shuttles.
		if (attacker != null && attacker.Profile != null && attacker.Profile.Troops != null)
		{
			List<TroopShuttle> shuttles = attacker.Profile.Troops.GetShuttles();
			if (shuttles.Count > 0)
			{
				TroopShuttle troopShuttle = shuttles[0];
				this.SetupTroops(troopShuttle.GetTroops());
			}
		}
	}

	private void SetUpUnknownContent()
	{
		this.SetEverythingActive(false);
	}

	/// <summary>
	/// Covers the labels, avatar, frame, reward area and player bar, but not the troop grid.
	/// </summary>
	private void SetEverythingActive(bool setActive)
	{
		if (this.Name != null)
		{
			this.Name.gameObject.SetActive(setActive);
		}
		if (this.Alliance != null)
		{
			this.Alliance.gameObject.SetActive(setActive);
		}
		if (this.AlliancePanel != null)
		{
			this.AlliancePanel.SetActive(setActive);
		}
		if (this.Role != null)
		{
			this.Role.gameObject.SetActive(setActive);
		}
		if (this.avatar != null)
		{
			this.avatar.gameObject.SetActive(setActive);
		}
		if (this.avatarFrame != null)
		{
			this.avatarFrame.SetActive(setActive);
		}
		if (this.rewardArea != null)
		{
			this.rewardArea.gameObject.SetActive(setActive);
		}
		if (this.playerBar != null)
		{
			this.playerBar.gameObject.SetActive(setActive);
		}
	}

	protected override void TransitionDialogIn()
	{
		// Plays only the whoosh sound; the base transition is not called.
		this.PlaySoundEvent("vs_whoosh_in");
	}

	/// <summary>
	/// Returns null when the prefab cannot be loaded.
	/// </summary>
	public static PreBattleScreen Show(BattleWorldSetup setup)
	{
		if (instance != null)
		{
			instance.Set(setup);
			return instance;
		}
		if (prefab == null)
		{
			PreloadPrefab();
		}
		if (prefab != null)
		{
			PreBattleScreen preBattleScreen = RootUI.AddDialogPrefab<PreBattleScreen>(prefab);
			preBattleScreen.Set(setup);
			return preBattleScreen;
		}
		return null;
	}

	/// <summary>
	/// Can be called early so that Show finds the prefab already cached in the static field.
	/// </summary>
	public static void PreloadPrefab()
	{
		prefab = (GameObject)ResourceLoader.Instance.Load(PREFAB_RESOURCE);
	}

	/// <summary>
	/// Without a grid or item prefab, both are hidden and no troops are shown. Otherwise the pooled
	/// grid is filled from the troop list, and each item is set up from its template.
	/// </summary>
	private void SetupTroops(List<TroopTemplate> troops)
	{
		if (this.TroopGrid == null || this.TroopPrefab == null)
		{
			GameObjectUtils.SetActiveIfExists(this.TroopGrid, false);
			GameObjectUtils.SetActiveIfExists(this.TroopPrefab, false);
			return;
		}
		this.TroopGrid.Populate(this.TroopPrefab, troops, delegate(PostBattleTroopXPGain troopItem, TroopTemplate troop)
		{
			if (troopItem != null)
			{
				troopItem.Setup(troop);
			}
		});
	}

	/// <summary>
	/// Clearing the static instance lets the next Show create a new dialog instead of reusing a
	/// destroyed one.
	/// </summary>
	protected override void OnDestroy()
	{
		PreBattleScreen.instance = null;
		base.OnDestroy();
	}

	private static GameObject prefab;
}

/*
 * Draws the overlay label for an alliance map node, fading it by camera height and, for project
 * nodes, showing a perk subtitle and a rooster indicator. Awake subscribes to the player's
 * alliance member list, whose Changed event only sets a flag; Update clears that flag and calls
 * Populate, so several changes in one frame cause one rebuild. Populate and
 * UpdateRoosterForCompletedProject each drop the handlers on the current project status before
 * subscribing to the new one. OnDestroy removes every subscription, so no handlers stay attached
 * after the component is destroyed.
 */
using com.torvinex.wolf.config;
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class AllianceMapNodeOverlayUI : MapNodeOverlayUI
{
	[SerializeField]
	private UIWidget[] recolorObjects;

	/// <summary>
	/// Taken from this GameObject in Awake; every use still checks it for null.
	/// </summary>
	private UIWidget widget;

	/// <summary>
	/// Values of 0 or less turn fading off, and Update then forces alpha to 1 each frame. When it
	/// is positive, the height actually compared comes from GetActualZoomThreshold and may differ
	/// from this value.
	/// </summary>
	[SerializeField]
	private float zoomThreshold;

	[SerializeField]
	private RoosterSymbol rooster;

	[SerializeField]
	private AllianceProjectStatus projectStatus;

	/// <summary>
	/// Captured once in Awake for the member subscription; an alliance joined later is not
	/// subscribed to.
	/// </summary>
	private Alliance alliance;

	private bool invalidated;

	/// <summary>
	/// Passed to TweenAlpha.Begin as the tween duration.
	/// </summary>
	[SerializeField]
	private float fadingDelay = 0.5f;

	/// <summary>
	/// Minimum alpha at which clicks are forwarded.
	/// </summary>
	[SerializeField]
	protected float opacityRequiredForInteraction = 0.05f;

	protected override void Awake()
	{
		this.widget = base.GetComponent<UIWidget>();
		this.alliance = Session.Instance.MyAlliance;
		if (this.alliance != null)
		{
			this.alliance.Members.Changed += new Action(this.HandleMembersChanged);
		}
		if (this.widget != null)
		{
			// Initial alpha is set without a tween so labels do not visibly fade in on load.
			this.widget.alpha = ((this.zoomThreshold > 0f && IsoCamera.Current.CameraHeight >= this.GetActualZoomThreshold()) ? 0f : 1f);
		}
		base.Awake();
	}

	private void OnDestroy()
	{
		if (this.alliance != null)
		{
			// A new delegate for the same method and target compares equal, so this removes the
			// handler added in Awake.
			this.alliance.Members.Changed -= new Action(this.HandleMembersChanged);
		}
		if (this.projectStatus != null)
		{
			this.projectStatus.Updated -= new Action(this.UpdateRooster);
			this.projectStatus.Completed -= new Action(this.UpdateRoosterForCompletedProject);
		}
	}

	private void HandleMembersChanged()
	{
		this.invalidated = true;
	}

	protected override void Update()
	{
		if (this.widget != null)
		{
			// With no current camera the else branch runs and the label shows at full alpha.
			// Example: actual threshold 10 and camera height 12 tweens to 0; height 8 tweens to 1.
			if (this.zoomThreshold > 0f && IsoCamera.Current)
			{
				float cameraHeight = IsoCamera.Current.CameraHeight;
				float actualZoomThreshold = this.GetActualZoomThreshold();
				// Restarts the alpha tween every frame towards 0 when at or above the threshold,
				// otherwise towards 1.
				TweenAlpha.Begin(this.widget.gameObject, this.fadingDelay, (cameraHeight >= actualZoomThreshold) ? 0f : 1f);
			}
			else
			{
				this.widget.alpha = 1f;
			}
		}
		if (this.invalidated)
		{
			// Cleared before Populate, so a change raised during Populate schedules one more
			// rebuild on the next frame.
			this.invalidated = false;
			this.Populate();
		}
		base.Update();
	}

	/// <summary>
	/// Role nodes and non-main project nodes use the global GameFeatures thresholds; other nodes
	/// use the serialized value.
	/// </summary>
	private float GetActualZoomThreshold()
	{
		float result = this.zoomThreshold;
		if (base.NodeView is AllianceMapRoleNodeView)
		{
			result = GameFeatures.Instance.Map_AllianceZoomThreshold_Role;
		}
		else if (base.NodeView is AllianceMapProjectNodeView)
		{
			AllianceMapProjectNodeView allianceMapProjectNodeView = base.NodeView as AllianceMapProjectNodeView;
			// Main project nodes keep the serialized threshold.
			if (!allianceMapProjectNodeView.isMain())
			{
				result = GameFeatures.Instance.Map_AllianceZoomThreshold_Project;
			}
		}
		return result;
	}

	public void SetZoomThreshold(float threshold)
	{
		// Setting 0 keeps the label always visible, because Update only fades when this field is
		// positive.
		this.zoomThreshold = threshold;
	}

	protected override void OnColliderClicked()
	{
		// Clicks on faded labels are ignored; alpha must be at least
		// opacityRequiredForInteraction, 0.05 by default.
		if (this.widget == null || this.widget.alpha >= this.opacityRequiredForInteraction)
		{
			base.OnColliderClicked();
		}
	}

	/// <summary>
	/// Rebuilt whenever the member list changes, through the invalidated flag checked in Update.
	/// </summary>
	protected override void Populate()
	{
		// Runs for every node type; for nodes that are not project nodes UpdateRooster refreshes
		// the rooster to 0.
		this.UpdateRooster();
		AllianceMapNodeView allianceMapNodeView = base.NodeView as AllianceMapNodeView;
		if (allianceMapNodeView)
		{
			AllianceMapNodeType nodeType = allianceMapNodeView.NodeType;
			// Reuses the highlight component if one is already present, so repeated Populate calls
			// do not stack components.
			ActionHighlightUi actionHighlightUi = NGUITools.AddMissingComponent<ActionHighlightUi>(base.gameObject);
			actionHighlightUi.HighlightType = ActionHighlightType.DownArrow;
			actionHighlightUi.HighlightOffset = new Vector3(0f, 45f);
			actionHighlightUi.SetHighlightKey("alliancemap-" + nodeType.ToString());
			// The localisation key is the node type name lowercased, with an "alliance-" prefix.
			PopulateUtil.Populate(this.nameLabel, Lang.Tran("alliance-" + nodeType.ToString().ToLower(), null));
		}
		AllianceMapProjectNodeView allianceMapProjectNodeView = base.NodeView as AllianceMapProjectNodeView;
		if (allianceMapProjectNodeView)
		{
			// Read at Populate time, not taken from the field captured in Awake.
			Alliance alliance = Session.Instance.Profile.Alliance;
			if (this.projectStatus != null)
			{
				this.projectStatus.Updated -= new Action(this.UpdateRooster);
				this.projectStatus.Completed -= new Action(this.UpdateRoosterForCompletedProject);
			}
			if (alliance != null)
			{
				// Null when the template has no in-progress project, in which case no handlers are
				// attached.
				this.projectStatus = alliance.Projects.GetInProgressProjectStatus(allianceMapProjectNodeView.ProjectTemplate);
				if (this.projectStatus != null)
				{
					this.projectStatus.Updated += new Action(this.UpdateRooster);
					this.projectStatus.Completed += new Action(this.UpdateRoosterForCompletedProject);
				}
			}
			AllianceRoleReference associatedRole = allianceMapProjectNodeView.associatedRole;
			AllianceRole allianceRole = null;
			if (!string.IsNullOrEmpty(associatedRole.id))
			{
				allianceRole = Config.Shared.GetAllianceRoleConfigById(associatedRole.id);
			}
			if (allianceRole != null)
			{
				// The recolor widgets are only tinted when a role config is found and has a
				// colour; otherwise their colours stay as they are.
				Color? roleColor = ConfigUtils.GetRoleColor(allianceRole);
				if (roleColor.HasValue)
				{
					UIWidget[] widgets = this.recolorObjects;
					for (int i = 0; i < widgets.Length; i++)
					{
						UIWidget recolorWidget = widgets[i];
						recolorWidget.color = roleColor.Value;
					}
				}
			}
			if (!AllianceUtils.AreAlliancesUnlocked())
			{
				// When alliances are locked, the subtitle keeps whatever text it already had.
				return;
			}
			if (this.subtitleLabel)
			{
				AllianceProjectTemplate allianceProjectTemplate = allianceMapProjectNodeView.ProjectTemplate;
				if (allianceProjectTemplate != null && allianceProjectTemplate.perks != null && allianceProjectTemplate.perks.Length > 0)
				{
					// If the first perk is not a value modifier, the next level's first perk is
					// used for the subtitle.
					PerkTemplate perkTemplate = allianceProjectTemplate.perks[0];
					if (!(perkTemplate is ValueModifierPerk))
					{
						AllianceProjectTemplate nextLevel = ConfigUtils.GetNextLevel(allianceProjectTemplate);
						if (nextLevel != null && nextLevel.perks != null && nextLevel.perks.Length > 0)
						{
							perkTemplate = nextLevel.perks[0];
						}
					}
					// With no alliance the subtitle is blank, because member and role counts
					// cannot be read.
					if (!(perkTemplate is ValueModifierPerk) || alliance == null)
					{
						this.subtitleLabel.text = string.Empty;
					}
					else
					{
						PerkModifierType perkModifierType = (perkTemplate as ValueModifierPerk).perkType;
						int currentCount = 0;
						uint maxCount = 0u;
						string roleName = null;
						bool hasCount = false;
						AllianceMembers members = alliance.Members;
						AllianceRole[] allianceRoleConfigs = Config.Shared.allianceRoleConfigs;
						// If several roles share the perk type, the last match wins.
						for (int j = 0; j < allianceRoleConfigs.Length; j++)
						{
							AllianceRole roleConfig = allianceRoleConfigs[j];
							if (perkModifierType == roleConfig.perkModifierType)
							{
								currentCount = members.GetRoleCount(roleConfig);
								maxCount = members.GetMaxRoleCount(roleConfig);
								// The role label is chosen from maxCount.
								roleName = AllianceUtils.GetLocalisedFromNumber(roleConfig, maxCount);
								hasCount = true;
							}
						}
						// A member-cap perk overrides any role match and shows members against the
						// max member count, e.g. "12/20 MEMBERS".
						if (perkModifierType == PerkModifierType.AllianceMemberCapAdd)
						{
							currentCount = members.Members.Count;
							maxCount = members.GetMaxMemberCount();
							roleName = Lang.Tran("alliance-members", "Members");
							hasCount = true;
						}
						else if (perkModifierType == PerkModifierType.AllianceMaxPortalLevel)
						{
							// Gives a label but leaves hasCount false, unless a role config shares
							// this perk type, so the result is "IMPROVE [role]".
							roleName = Lang.Tran("alliance-maxportal", "Donations");
						}
						else if (roleName == null && !string.IsNullOrEmpty(associatedRole.id))
						{
							// Fallback to the plural name of the node's associated role when no
							// role config matched the perk type.
							roleName = Lang.Tran(AllianceUtils.GetNameIdPlural(allianceRole), null);
						}
						if (hasCount)
						{
							// A cap of 0 means the role is not unlocked yet, so "Unlock [role]" is
							// shown in place of a count.
							if (maxCount > 0u)
							{
								// Example: currentCount 3 and maxCount 5 give "3/5 [ROLE]" after
								// ToUpper.
								this.subtitleLabel.text = Lang.Tran("allianceMap-project-roleInc-subtitle", new Dictionary<string, string>
								{
									{
										"num",
										string.Empty + currentCount
									},
									{
										"cap",
										string.Empty + maxCount
									},
									{
										"role",
										roleName
									}
								}, "[num]/[cap] [role]").ToUpper();
							}
							else
							{
								this.subtitleLabel.text = Lang.Tran("allianceMap-project-roleUnlock-subtitle", new Dictionary<string, string>
								{
									{
										"role",
										roleName
									}
								}, "Unlock [role]").ToUpper();
							}
						}
						else if (roleName != null)
						{
							this.subtitleLabel.text = Lang.Tran("allianceMap-project-roleImprove-subtitle", new Dictionary<string, string>
							{
								{
									"role",
									roleName
								}
							}, "Improve [role]").ToUpper();
						}
						else
						{
							this.subtitleLabel.text = string.Empty;
						}
					}
				}
				else
				{
					this.subtitleLabel.text = string.Empty;
				}
			}
		}
	}

	/// <summary>
	/// Refreshes with 1 when the node's project is ready for donation and 0 otherwise, including
	/// for nodes that are not projects and for players with no alliance.
	/// </summary>
	private void UpdateRooster()
	{
		if (this.rooster != null)
		{
			AllianceMapProjectNodeView allianceMapProjectNodeView = base.NodeView as AllianceMapProjectNodeView;
			Alliance alliance = Session.Instance.Profile.Alliance;
			if (allianceMapProjectNodeView && alliance != null)
			{
				bool readyForDonation = alliance.Projects.IsReadyForDonation(allianceMapProjectNodeView.ProjectTemplate);
				this.rooster.Refresh((!readyForDonation) ? 0 : 1);
			}
			else
			{
				this.rooster.Refresh(0);
			}
		}
	}

	/// <summary>
	/// Moves the handlers from the completed project status to the next in-progress one, if any, so
	/// events follow the current level.
	/// </summary>
	private void UpdateRoosterForCompletedProject()
	{
		// This handler is only attached from project nodes in Populate, so the cast is expected to
		// succeed here.
		AllianceMapProjectNodeView allianceMapProjectNodeView = base.NodeView as AllianceMapProjectNodeView;
		if (this.projectStatus != null)
		{
			this.projectStatus.Updated -= new Action(this.UpdateRooster);
			this.projectStatus.Completed -= new Action(this.UpdateRoosterForCompletedProject);
		}
		Alliance alliance = Session.Instance.Profile.Alliance;
		if (alliance != null)
		{
			AllianceProjects projects = alliance.Projects;
			this.projectStatus = projects.GetInProgressProjectStatus(allianceMapProjectNodeView.ProjectTemplate);
			if (this.projectStatus != null)
			{
				this.projectStatus.Updated += new Action(this.UpdateRooster);
				this.projectStatus.Completed += new Action(this.UpdateRoosterForCompletedProject);
			}
		}
		// Runs even when no in-progress status remains, so the rooster still reflects the
		// template's donation readiness.
		this.UpdateRooster();
	}
}

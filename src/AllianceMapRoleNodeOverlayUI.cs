/*
 * Adds a selection marker and portrait-driven visibility to role nodes. Each portrait refresh
 * calls Changed, which sets the zoom threshold to 0 (label always shown) when the player holds the
 * role or the map asks for it, and to the global role threshold otherwise.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AllianceRolePortrait))]
public class AllianceMapRoleNodeOverlayUI : AllianceMapNodeOverlayUI
{
	[SerializeField]
	private GameObject selectedState;

	private AllianceRolePortrait portrait;

	protected override void Awake()
	{
		// The base Awake runs first, so the widget and member subscription are set before the
		// portrait hook.
		base.Awake();
		this.SetSelectedState(false);
		this.portrait = base.GetComponent<AllianceRolePortrait>();
		if (this.portrait != null)
		{
			// Assignment replaces any handler already on OnRefresh rather than adding to it.
			this.portrait.OnRefresh = new Action(this.Changed);
		}
	}

	public void SetSelectedState(bool selected)
	{
		GameObjectUtils.SetActiveIfExists(this.selectedState, selected);
	}

	public bool ShouldShowTopLevel()
	{
		// True only for an empty portrait whose role is not the default role.
		return this.portrait != null && this.portrait.CurrentState == AllianceRolePortrait.EState.Empty && this.portrait.Role != null && this.portrait.Role.id != AllianceUtils.GetDefaultRole().id;
	}

	/// <summary>
	/// Runs on every portrait refresh, so the label visibility follows changes to the role holder.
	/// </summary>
	private void Changed()
	{
		bool showAtTopLevel = false;
		if (this.portrait != null)
		{
			if (this.portrait.CurrentMember != null && Session.Instance.Profile.Clide == this.portrait.CurrentMember.Clide)
			{
				showAtTopLevel = true;
			}
			else if (this.portrait.Role != null)
			{
				showAtTopLevel = AllianceMapUI.Current.ShouldShowRoleAtTopLevel(this.portrait.Role.id, this);
			}
		}
		this.SetZoomThreshold((!showAtTopLevel) ? GameFeatures.Instance.Map_AllianceZoomThreshold_Role : 0f);
	}
}

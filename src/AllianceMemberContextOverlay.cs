/*
 * Context overlay for one alliance member that stays on screen next to a given transform and
 * offers a role change and a kick. Set must be called before Start. Start enables the change
 * buttons only if the player may kick or change that member's role, and it writes the member's
 * titled name. Both actions close the overlay first and then ask for confirmation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using comms;
using com.torvinex.wolf.config;

public class AllianceMemberContextOverlay : BaseContextMenuOverlay
{
	[SerializeField] UILabel TitleLabel;
	[SerializeField] GameObject Arrow;
	[SerializeField] List<ButtonSymbol> ChangeButtons;

	AllianceMember member;

	protected override void Start()
	{
		base.Start();

		if (member != null)
		{
			var canKick = Session.Instance.Profile.AllianceMembership.CanKickOrChangeRole(member);
			foreach (var button in ChangeButtons)
			{
				if (button)
					button.Enabled = canKick;
			}

			if (TitleLabel)
				TitleLabel.text = member.GetTitledName();
		}
	}

	public void Set(AllianceMember member, Transform t, Vector3 offset)
	{
		this.member = member;
		Track(t, offset);
	}

	/// <summary>
	/// Caps the vertical fit offset at 50 units below the bound widget's height, then moves the
	/// arrow by the negated offset so it still points at the target. E.g. height 300 with offset.y
	/// 280 gives 250.
	/// </summary>
	protected override void OnFitWithinScreenOffset(Vector3 offset)
	{
		if (BoundWidget)
		{
			var max = BoundWidget.height - 50;
			if (offset.y > max)
				offset.y = max;
		}

		Arrow.transform.localPosition = -offset;
	}

	public void ChangeRoleClicked()
	{
		Close();
		var availibleRoles = Session.Instance.Profile.AllianceMembership.GetChangableRolesToMember(member);

		Debug.Log(availibleRoles, transform);
		var buttons = new Dictionary<string, Action>();
		// Cancel maps to a null action, so the dialog has a button that does nothing.
		buttons["Cancel"] = null;

		foreach (var roleLoop in availibleRoles)
		{
			// Copied on each pass so that each button's closure captures its own role.
			var role = roleLoop;
			// Skips the member's current role and roles that should not be shown. Full roles stay
			// listed with a (FULL) tag, but their button shows a notice instead of queueing the
			// change.
			if (role == member.Role)
				continue;
			var text = AllianceUtils.GetLocalisedRoleSingular(role, member.IsFemale);
			var full = member.Members.IsRoleFullForMember(member, role);

			if(!AllianceUtils.ShouldShowRole(role, member.Alliance))
				continue; // skip this one
			
			if (full)
				text += " (FULL)";

        	buttons[text] = () =>
			{
				if (full)
				{
					BasicDialog.Show(new BasicDialog.DialogData("title-headline-2")
					{
						Title = Lang.Tran("role-full-title", "Role Full"),
						Headline = Lang.Tran("role-full-headline", "Sorry!"),
						Body = Lang.Tran("role-full-desc", "role", AllianceUtils.GetLocalisedRoleSingular(role), "[role] role is full."),
					});
				}
				else
					ChangeAllianceRoleCommand.CreateAndEnqueue(member, role);
			};
		}

		BasicDialog.Show(new BasicDialog.DialogData("title-headline-1")
		{
			Title = Lang.Tran("change-role-confirm-title", "Change Role"),
			Headline = Lang.Tran("change-role-confirm-headline", "Are you sure?"),
			Buttons = buttons,
			Body = Lang.Tran("change-role-confirm-desc", "player", member.Name, "Change role of [player]"),
		});
	}

	public void KickClicked()
	{
		Close();
		KickAllianceMemberCommand.KickWithConfirmation(member);
	}
}

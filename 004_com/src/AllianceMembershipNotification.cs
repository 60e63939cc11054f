using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

/// <summary>
/// The player's alliance membership has changed: the player has joined an alliance (no role
/// before), has been given another role, or has been removed (no role now). The profile keeps the
/// membership, and the player is told outside battle.
/// </summary>
public class AllianceMembershipNotification : NotificationBase
{
	/// <summary>
	/// The membership after the change.
	/// </summary>
	public AllianceMembershipRequestTO membership;

	public override void PopulateFromTo(NotificationTO notificationTo)
	{
		base.PopulateFromTo(notificationTo);
		membership = notificationTo.allianceMembership;
	}

	protected override void OnAddedNonHistoric(NotificationPeriod period)
	{
		base.OnAddedNonHistoric(period);
		if (membership == null) {
			return;
		}
		Profile.MembershipRequest = membership;
		Session.Instance.Queues.QueueNonBattle(ShowDialog);
	}

	void ShowDialog()
	{
		bool hadRole = !string.IsNullOrEmpty(membership.previousRole);
		bool hasRole = !string.IsNullOrEmpty(membership.role);
		if (!hadRole && hasRole) {
			AllianceRoleChangeDialog.ShowJoined(this);
		} else if (hadRole && !hasRole) {
			AllianceRoleChangeDialog.ShowKicked(this);
		} else if (hasRole && membership.role != membership.previousRole) {
			AllianceRoleChangeDialog.ShowRoleChanged(this);
		}
	}

	/// <summary>
	/// The words the membership texts fill in: allianceName, role, alliancePlayerName and
	/// alliancePlayerRole (who made the change) and comment.
	/// </summary>
	public Dictionary<string, string> CreateLangDict()
	{
		bool female = Session.HasProfile && Session.Instance.Profile.IsFemale;
		var dict = new Dictionary<string, string>();
		if (membership != null) {
			dict["allianceName"] = membership.allianceName;
			dict["role"] = string.IsNullOrEmpty(membership.role) ? string.Empty : AllianceUtils.GetLocalisedRoleSingular(membership.role, female);
			dict["alliancePlayerName"] = membership.alliancePlayerName;
			dict["alliancePlayerRole"] = string.IsNullOrEmpty(membership.alliancePlayerRole) ? string.Empty : AllianceUtils.GetLocalisedRoleSingular(membership.alliancePlayerRole, membership.alliancePlayerFemale);
			dict["comment"] = membership.comment;
		}
		return dict;
	}
}

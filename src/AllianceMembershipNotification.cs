using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

/// <summary>
/// The player's alliance membership has changed: a request has been approved, the player has been
/// kicked, or the player's role has changed. The profile keeps the membership, and the player is
/// told outside battle.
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
		if (membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.Kicked) {
			AllianceRoleChangeDialog.ShowKicked(this);
		} else if (membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.Approved) {
			AllianceRoleChangeDialog.ShowJoined(this);
		} else if (!string.IsNullOrEmpty(membership.role) && !string.IsNullOrEmpty(membership.previousRole) && membership.role != membership.previousRole) {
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
			dict["alliancePlayerRole"] = string.IsNullOrEmpty(membership.alliancePlayerRole) ? string.Empty : AllianceUtils.GetLocalisedRoleSingular(membership.alliancePlayerRole, false);
			dict["comment"] = membership.comment;
		}
		return dict;
	}
}

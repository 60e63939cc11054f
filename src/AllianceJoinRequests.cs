using System.Linq;
using com.torvinex.wolf.model;
using UnityEngine;

/// <summary>
/// Beside the members of the player's own alliance, in its info dialog: the players asking to join,
/// for a member whose role may approve them. Each is approved or declined there; the list follows
/// the members as they load.
/// </summary>
public class AllianceJoinRequests : MonoBehaviour
{
	[SerializeField] SAPooledUITable table;
	[SerializeField] AllianceJoinRequestItem itemPrefab;

	Alliance alliance;

	void OnEnable()
	{
		alliance = Session.Instance.MyAlliance;
		if (alliance != null) {
			alliance.Members.Changed += Refresh;
		}
	}

	void OnDisable()
	{
		if (alliance != null) {
			alliance.Members.Changed -= Refresh;
		}
	}

	/// <summary>
	/// The requests, shown only in the dialog of the player's own alliance and to a role that may
	/// approve them.
	/// </summary>
	void Refresh()
	{
		AllianceInfoDialog dialog = GetComponentInParent<AllianceInfoDialog>();
		AllianceMember me = Session.Instance.Profile.AllianceMembership;
		bool shown = dialog != null && dialog.ShowingAlliance == alliance && me != null && me.Role != null && me.Role.approveJoiner;
		table.Populate(itemPrefab, shown ? alliance.Members.Requests : new AllianceMemberTO[0], (item, request) => item.Set(request, Answer));
	}

	void Answer(AllianceMemberTO request, bool approved)
	{
		if (approved) {
			comms.ApproveMembershipCommand.Approve(request.clide);
		} else {
			comms.ApproveMembershipCommand.Decline(request.clide, string.Empty);
		}
		alliance.Members.Requests = alliance.Members.Requests.Where(r => r != request).ToArray();
		Refresh();
		// The member approved joins the dialog's list as it loads again.
		alliance.Members.Load(GetComponentInParent<AllianceInfoDialog>().onMembersLoaded);
	}
}

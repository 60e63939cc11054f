using System;
using com.torvinex.wolf.model;
using UnityEngine;

/// <summary>
/// A row of the players asking to join the alliance: the player's name, with a button to approve
/// and one to decline the request. The answer goes to whoever called Set.
/// </summary>
public class AllianceJoinRequestItem : MonoBehaviour
{
	[SerializeField] UILabel nameLabel;
	[SerializeField] ButtonSymbol approveButton;
	[SerializeField] ButtonSymbol declineButton;

	public AllianceMemberTO Request { get; private set; }

	public void Set(AllianceMemberTO request, Action<AllianceMemberTO, bool> answered)
	{
		Request = request;
		PopulateUtil.Populate(nameLabel, request.name);
		approveButton.ResetOnClick(b => answered(request, true));
		declineButton.ResetOnClick(b => answered(request, false));
	}
}

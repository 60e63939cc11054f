/*
 * Fills one leaderboard row from a donation: the rank, the donor's name, role and emblem, and the
 * donated amount. The donor is looked up among the alliance members by the donation's id. Until
 * that member is found, the name shows a loading text, the role label is empty, the role icon is
 * hidden and the emblem is left as it was.
 */
using UnityEngine;
using wolf = com.torvinex.wolf;

public class ProjectLeaderboardDonation : MonoBehaviour
{
	public UILabel PositionLabel;
	public UILabel PlayerNameLabel;
	public UILabel DonationAmountLabel;
	public UILabel PlayerRoleLabel;
	public EmblemSymbol PlayerEmblem;
	public ResourceAmountSymbol DonationAmount;
	public UISprite PlayerRoleIcon;

	public void UpdateDonation(int position, wolf.config.AllianceProjectTemplate template, wolf.model.AllianceProjectDonationTO to)
	{
		PopulateUtil.Populate(PositionLabel, position.ToString());

		AllianceMember findMember = Session.Instance.Profile.Alliance.Members.Find(to.clide);

		// Update icon
		if (PlayerRoleIcon)
		{
			// The icon is loaded only when the member, the role and the icon all exist; otherwise
			// it is hidden instead of showing a stale sprite.
			bool roleExists = findMember != null && findMember.Role != null && findMember.Role.icon != null;
			if (roleExists)
			{
				ResourceLoader.Instance.LoadInto(PlayerRoleIcon, findMember.Role.icon, true);
			}

			PlayerRoleIcon.gameObject.SetActive(roleExists);
		}

		PopulateUtil.Populate(PlayerNameLabel, findMember == null ? Lang.Tran("loading", "Loading...") : findMember.Name);
		PopulateUtil.Populate(PlayerRoleLabel, findMember == null || findMember.Role == null ? null : AllianceUtils.GetLocalisedRoleSingular(findMember.Role, findMember.IsFemale));
		PopulateUtil.Populate(DonationAmountLabel, to.donated.ToString());
		if (DonationAmount)
		{
			// The amount symbol is shown only when the template names a required resource, because
			// the symbol's resource type comes from it.
			bool requiredExists = template.resourceRequired != null;
			if (requiredExists)
			{
				DonationAmount.SetType(template.resourceRequired.type);
				DonationAmount.SetAmount(to.donated, false);
			}
			DonationAmount.gameObject.SetActive(requiredExists);
		}

		if (PlayerEmblem != null && findMember != null)
		{
			PlayerEmblem.Setup(findMember);
		}
	}
}

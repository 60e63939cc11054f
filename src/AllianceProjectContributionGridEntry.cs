/*
 * Draws one slot of the project contribution grid: a null donation shows the empty marker, and a
 * donation shows its donor's emblem, or the player's own alliance emblem when the donor is not in
 * the member list.
 */
using UnityEngine;
using com.torvinex.packets;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class AllianceProjectContributionGridEntry : MonoBehaviour
{
    [SerializeField] EmblemSymbol emblem;
    [SerializeField] GameObject noContribution;
    public void Setup(AllianceProjectDonationTO donation)
    {
        // The emblem texture and the noContribution marker are opposites, so a slot never shows
        // both.
        emblem.InnerTexture.gameObject.SetActive(donation != null);

        if (noContribution)
        {
            noContribution.SetActive(donation == null);
        }

        if (donation != null)
        {
            // The donor is matched by clide in the profile's alliance members.
            AllianceMember member = Session.Instance.Profile.Alliance.Members.Find(donation.clide);
            if (member != null)
            {
                emblem.Setup(member);
            }
            else 
            {
                emblem.Setup(Session.Instance.MyAlliance);
            }        
        }
    }
}

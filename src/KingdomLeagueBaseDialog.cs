/*
 * Base for dialogs about the player's alliance league. Start shows the league name and icon for
 * the alliance's league level. Update closes the dialog as soon as there is no session, profile or
 * alliance. KingdomLeagueInactiveDialog extends both methods through base calls.
 */
using UnityEngine;

public abstract class KingdomLeagueBaseDialog : BaseDialog
{
    [SerializeField]
    protected UILabel leagueNameLbl;

    [SerializeField]
    protected UISprite leagueIcon;

    protected override void Start()
    {
        base.Start();

        // Without an alliance the labels are left as they are, and the next Update closes the
        // dialog.
        if (UserProfile.Current == null || UserProfile.Current.Alliance == null)
        {
            return;
        }

        Alliance alliance = UserProfile.Current.Alliance;

        PopulateUtil.Populate(leagueNameLbl, ContestUtils.GetAllianceLeagueName(alliance.Info.LeagueLevel));
        if (leagueIcon) {
            // The icon is loaded only when the sprite is assigned and the league level has an icon
            // asset.
            com.torvinex.wolf.config.UnityAsset leagueIconAsset = ContestUtils.GetAllianceLeagueIcon(alliance.Info.LeagueLevel);
            if (leagueIconAsset != null) {
                ResourceLoader.Instance.LoadInto(leagueIcon, leagueIconAsset);
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        // close dialog if user lost the alliance
        if (!Session.Exists || UserProfile.Current == null || UserProfile.Current.Alliance == null) {
            Close();
            return;
        }
    }
}

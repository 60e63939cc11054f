/*
 * Announces a league promotion or demotion for the player or for their alliance. Setup compares
 * the new league number with the previous one and picks the matching headline and subject texts.
 * It names the new league using either the alliance or the personal naming, and loads a league
 * icon when one is found.
 */
using com.torvinex.wolf.commands;
using UnityEngine;

public class LeagueChangedDialog : BaseDialog
{
    [SerializeField]
    private UILabel promoteDemoteLbl = null;
    [SerializeField]
    private UILabel whoLbl = null;
    [SerializeField]
    private UILabel positionLbl = null;
    [SerializeField]
    private UISprite leagueIcon = null;

    protected override void Start()
    {
        base.Start();
    }

    public void Setup(bool isAlliance, int targetLeague, int prevLeague)
    {
        // A higher number means promotion; an unchanged league takes the demotion texts.
        var promote = targetLeague > prevLeague;

        PopulateUtil.Populate(promoteDemoteLbl, promote ? Lang.Tran("league-up", "PROMOTION!") : Lang.Tran("league-down", "DEMOTION!"));
        if (promote)
        {
            PopulateUtil.Populate(whoLbl, isAlliance ? Lang.Tran("league-alliance-up", "Your alliance is promoted to:") : Lang.Tran("league-player-up", "You are promoted to:"));
        }
        else
        {
            PopulateUtil.Populate(whoLbl, isAlliance ? Lang.Tran("league-alliance-down", "Your alliance is demoted to:") : Lang.Tran("league-player-down", "You are demoted to:"));
        }

        PopulateUtil.Populate(positionLbl, isAlliance ? ContestUtils.GetAllianceLeagueName(targetLeague) : ContestUtils.GetPersonalLeagueName(targetLeague));

        if (leagueIcon)
        {
            // The icon always comes from the alliance league icons. When no icon exists for the
            // league, the sprite is left as it was.
            var allianceIconAsset = ContestUtils.GetAllianceLeagueIcon(targetLeague);

            if (allianceIconAsset != null)
            {
                ResourceLoader.Instance.LoadInto(this.leagueIcon, allianceIconAsset);
            }
        }
    }
}

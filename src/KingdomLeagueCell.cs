/*
 * One row cell serves two uses: a fixture between two alliances and a row of the league table.
 * PopulateFixture shows the score plus both alliances' names and emblems, found by participant id
 * in the league progress. PopulateLeaderboardRow shows the rank, wins and raid points for a single
 * alliance. Both register the alliance data with the session's alliance store and keep the result,
 * so the click handlers can open the alliance info dialog.
 */
using UnityEngine;

public class KingdomLeagueCell : MonoBehaviour
{
    [SerializeField]
    private UILabel mainLabel;

    [SerializeField]
    private UILabel secondLabel;

    [SerializeField]
    private UILabel leftLabel;

    [SerializeField]
    private UILabel rightLabel;

    [SerializeField]
    private EmblemSymbol leftEmblem;

    [SerializeField]
    private EmblemSymbol rightEmblem;

    [SerializeField]
    private InlineIconSymbol inlineIcon;

    /// <summary>
    /// Set by the populate methods. OnClickLeft opens a dialog only when this field is non-null.
    /// </summary>
    private Alliance leftAlliane;

    private Alliance rightAlliane;

    public void PopulateFixture(KingdomLeagueStage kingdomLeague, com.torvinex.wolf.model.FixtureTO fixture)
    {
        // Participant 1's score always comes first, matching the left-hand alliance.
        PopulateUtil.Populate(mainLabel, StringUtils.AddCommasToNumber(fixture.score1) + " - " + StringUtils.AddCommasToNumber(fixture.score2));

        com.torvinex.wolf.model.KLProgressItemTO leftProgress = kingdomLeague.FindProgress(fixture.participantId1);
        com.torvinex.wolf.model.KLProgressItemTO rightProgress = kingdomLeague.FindProgress(fixture.participantId2);

        // A participant missing from the progress shows "?" and has no stored alliance, so
        // clicking its side does nothing.
        com.torvinex.wolf.model.AllianceTO leftAllianceInTable = leftProgress == null ? null : leftProgress.alliance;
        com.torvinex.wolf.model.AllianceTO rightAllianceInTable = rightProgress == null ? null : rightProgress.alliance;

        PopulateUtil.Populate(leftLabel, leftAllianceInTable == null ? "?" : leftAllianceInTable.name);
        PopulateUtil.Populate(rightLabel, rightAllianceInTable == null ? "?" : rightAllianceInTable.name);

        // Both fields are cleared first because the table reuses cells, so an alliance left over
        // from an earlier fixture cannot open on click.
        leftAlliane = null;
        rightAlliane = null;
        if (leftAllianceInTable != null)
        {
            leftAlliane = Session.Instance.Alliances.PopulateFromTO(leftAllianceInTable, true);
        }
        if (rightAllianceInTable != null)
        {
            rightAlliane = Session.Instance.Alliances.PopulateFromTO(rightAllianceInTable, true);
        }

        if (leftEmblem)
        {
            // The emblem Setup is called even when the alliance data is null.
            leftEmblem.Setup(leftAllianceInTable);
        }

        if (rightEmblem)
        {
            rightEmblem.Setup(rightAllianceInTable);
        }
    }

    public void PopulateLeaderboardRow(KingdomLeagueStage kingdomLeague, com.torvinex.wolf.model.KLProgressItemTO item, int position)
    {
        // The custom format "##" prints no digit for zero, so position 0 gives an empty string,
        // while 7 gives "7" and 123 gives "123".
        PopulateUtil.Populate(mainLabel, position.ToString("##"));
        PopulateUtil.Populate(secondLabel, Lang.Tran("kl-win-points", new System.Collections.Generic.Dictionary<string, string> {{"wins", StringUtils.AddCommasToNumber(item.wins)}, {"points", StringUtils.AddCommasToNumber(item.totalRaidPoints)}}, "Wins: [wins]  Points: [points]"));
        PopulateUtil.Populate(leftLabel, item.alliance == null ? "?" : item.alliance.name);

        if (leftEmblem)
        {
            leftEmblem.Setup(item.alliance);
        }

        // A table row uses only the left side of the cell.
        if (item.alliance != null)
        {
            leftAlliane = Session.Instance.Alliances.PopulateFromTO(item.alliance, true);
        }
    }

    public void OnClickLeft() {
        if (leftAlliane != null) {
            AllianceInfoDialog.Show(leftAlliane, AllianceInfoDialog.AllianceInfoTab.Info);
        }
    }

    public void OnClickRight() {
        if (rightAlliane != null) {
            AllianceInfoDialog.Show(rightAlliane, AllianceInfoDialog.AllianceInfoTab.Info);
        }
    }
}

/*
 * Main kingdom league dialog with tabs. Tab 0 is always usable. Every later tab is enabled only
 * while the league is in progress or in its post phase. It follows the league stage through
 * TransitionedOut, re-checks the tabs on each change and closes if the player has no alliance. Tab
 * changes are written into the dialog context, and closing marks both the league and the war as
 * seen.
 */
using UnityEngine;

#pragma warning disable 0169

public class KingdomLeagueDialog : BaseDialog
{
    [SerializeField]
    private SATabbedUI tabs;

    [SerializeField]
    protected UILabel leagueNameLbl;

    [SerializeField]
    protected UISprite leagueIcon;

    private KingdomLeagueStage kingdomLeague;

    protected override void Start()
    {
        base.Start();

        // Subscribing runs UpdateTabs, which can close the dialog at once when the player has no
        // alliance.
        SetStageHandler(Session.Instance.Profile.Contests.KingdomLeague);
        tabs.TabChanged += HandleTabChanged;

        if (tabs) {
            // Opens on the first tab, the only one usable outside a match.
            tabs.SetActiveTab(0);
        }

        Alliance alliance = UserProfile.Current.Alliance;
        if (alliance != null) {
            PopulateUtil.Populate(leagueNameLbl, ContestUtils.GetAllianceLeagueName(alliance.Info.LeagueLevel));            
            if (leagueIcon) {
				com.torvinex.wolf.config.UnityAsset leagueIconAsset = ContestUtils.GetAllianceLeagueIcon(alliance.Info.LeagueLevel);
                if (leagueIconAsset != null) {
                    ResourceLoader.Instance.LoadInto(leagueIcon, leagueIconAsset);
                }
            }
        }
    }

    private void OnDestroy()
    {
        SetStageHandler(null);
    }

    private void SetStageHandler(ContestStageBase newStage)
    {
        if (kingdomLeague != null)
        {
            kingdomLeague.TransitionedOut -= SetStageHandler;
        }

        kingdomLeague = newStage as KingdomLeagueStage;

        if (newStage != null)
        {
            newStage.TransitionedOut += SetStageHandler;
            UpdateTabs();
        }
    }

    private void UpdateTabs()
    {
        UserProfile profile = Session.Instance.Profile;
        if (profile.Alliance == null) {
            Close();
            return;
        }

        KingdomLeagueStage stage = profile.Contests.KingdomLeague;
        // In a match means the stage is KingdomLeagueInProgress or KingdomLeaguePost. Every other
        // stage counts as outside a match.
        bool inMatch = stage is KingdomLeagueInProgress || stage is KingdomLeaguePost;

        if (tabs) {
            var allTabs = tabs.Tabs;

            // Outside a match, an active later tab is forced back to tab 0 before the later tabs
            // are disabled.
            if (!inMatch && tabs.ActiveTabIndex > 0) {
                tabs.SetActiveTab(0);
            }

            // The loop starts at 1 so the first tab stays enabled in every stage.
            for (int i = 1; i < allTabs.Count; ++i) {
                ButtonSymbol tab = tabs.GetTab(i);
                if (tab) {
                    tab.Enabled = inMatch;
                }
            }
        }
    }

    protected override string GetDialogContextClassName() {
        return "KingdomLeague";
    }

    private void HandleTabChanged(int obj)
    {
        // The context content is the active tab index as a string, such as "2", or empty when no
        // tabs object is assigned.
        DialogContext.content = tabs ? tabs.ActiveTabIndex.ToString() : string.Empty;
        ApplyContext();
    }

    public override void Close() {
        if (kingdomLeague != null) {
            // The seen flags are set before base.Close. The war flag is set only while a session
            // with contests exists.
            kingdomLeague.UserHaveSeen = true;
        }
        if (Session.Exists && Session.Instance.Contests != null) {
            Session.Instance.Contests.War.UserHaveSeen = true;
        }

        base.Close();
        return;
    }
}

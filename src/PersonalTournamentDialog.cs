/*
 * A dialog that shows one of three personal tournament panels (ready, in progress or finished)
 * depending on the current stage. Start subscribes to the contests' StageChanged event and
 * OnDestroy removes it. Only changes of the personal tournament type trigger a redraw. Closing
 * marks the tournament as seen, and More Info runs the current template's configured action.
 */
using com.ea.SA;
using UnityEngine;

public class PersonalTournamentDialog : BaseDialog
{
    private UserProfile profile;
    
    [SerializeField]
    private GameObject   ReadyPanel;
    [SerializeField]
    private GameObject   InProgressPanel;
    [SerializeField]
    private GameObject   FinishedPanel;

    protected override void Start()
    {
        base.Start();
        // The profile is cached so OnDestroy removes the handler from the same Contests object. If
        // Start never ran, profile stays null and nothing is removed.
        profile = com.ea.SA.SessionBlackBoard.Instance.Profile;
        profile.Contests.StageChanged += OnStageChanged;
        UpdateStagePanel();
    }

    private void OnDestroy()
    {
        if( profile != null )
        {
            profile.Contests.StageChanged -= OnStageChanged;
        }
    }

    public override void Close()
    {
        base.Close();
        SessionBlackBoard.Instance.Contests.PersonalTournament.UserHaveSeen = true;
    }

    public void MoreInfo()
    {
        PersonalTournamentStage stage = profile.Contests.PersonalTournament;
        SessionBlackBoard.Instance.Actions.Run( stage.ContestTemplate.moreInfoAction );
    }

    private void OnStageChanged( com.torvinex.wolf.config.ContestType type )
    {
        if( type == com.torvinex.wolf.config.ContestType.PersonalTournament )
        {
            UpdateStagePanel();
        }
    }


    private void UpdateStagePanel()
    {
        PersonalTournamentStage stage = SessionBlackBoard.Instance.Contests.PersonalTournament;

        GameObject showPanel = null;
        string windowTitle = Lang.Tran( "pt-dialog", "Personal Tournament" );
        
        if( stage is PersonalTournamentInProgress )
        {
            showPanel = InProgressPanel;
        }
        else if( stage is PersonalTournamentPost )
        {
            windowTitle = Lang.Tran( "pt-dialog-finished", "Personal Tournament: Final Standings" );
            showPanel = FinishedPanel;
        }
        else 
        {
            // Any stage other than in progress or post falls back to the ready panel with the
            // default title.
            showPanel = ReadyPanel;
        }

        // Each existing panel is set active only when it is the chosen one, so only the chosen
        // panel stays visible.
        GameObjectUtils.SetActiveIfExists( InProgressPanel, showPanel == InProgressPanel );
        GameObjectUtils.SetActiveIfExists( FinishedPanel, showPanel == FinishedPanel );
        GameObjectUtils.SetActiveIfExists( ReadyPanel, showPanel == ReadyPanel );
        
        if( Dialog )
        {
            Dialog.Title = windowTitle;
        }
        
        SessionBlackBoard.Instance.Context.InvalidateContext();
    }
}

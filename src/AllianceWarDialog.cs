/*
 * Shows the alliance war panel for the current war stage and sets the dialog title to match that
 * stage. Start caches the profile, subscribes to the war stage's TransitionedOut event and draws
 * once. Each transition then subscribes the handler to the new stage and redraws, so the dialog
 * follows the war from stage to stage. OnDestroy unsubscribes from whatever stage
 * profile.Contests.War returns at that moment.
 */
using com.ea.SA;
using com.torvinex.wolf.model;
using UnityEngine;


public class AllianceWarDialog : BaseDialog
{
    private UserProfile profile;
    [SerializeField]
    private UIWidget    WarStageContainer;
    
    protected override void Start()
    {
        base.Start();
        profile = Session.Instance.Profile;
        profile.Contests.War.TransitionedOut += HandleTransitionedToNewHandler;
        UpdateWarDetails();
    }

    private void UpdateWarDetails()
    {
        // Without an alliance there is no war to show, so the dialog closes itself, and Close also
        // marks the war as seen.
        if( profile.Alliance == null )
        {
            Close();
            return;
        }
        
        UserContests contests = profile.Contests;
        // The previous stage's panel is destroyed first, so panels from earlier stages do not pile
        // up in the container.
        GameObjectUtils.DestroyChildren( WarStageContainer );
        contests.War.LoadUiPanelInto( WarStageContainer.gameObject );

        if( Dialog )
        {
            string title;
            
            WarContestStage cs = contests.War;
            
            if( cs is WarStageInProgress )
            {
                Alliance rivalAlliance = cs.GetRivalAlliance();
                title = Lang.Tran( "war-dialog-inprogress", "rivalAlliance", rivalAlliance == null ? "?" : rivalAlliance.Name );
            }
            else if( cs is WarStagePost )
            {
                Alliance winningAlliance = cs.GetWinningAlliance();
                
                // A null winner falls through to the draw title, and any other non-null winner
                // counts as a loss.
                if( winningAlliance == profile.Alliance )
                {
                    title = Lang.Tran( "war-dialog-won" );
                }
                else if( winningAlliance != null )
                {
                    title = Lang.Tran( "war-dialog-lost" );   
                }
                else
                {
                    title = Lang.Tran( "war-dialog-draw" );   
                }
            }
            else
            {
                // Other stages build the key from the template id, so id "abc" gives
                // "war-dialog-abc". A missing template or WarStageNone uses plain "war-dialog".
                title = Lang.Tran( cs.StageTemplate != null && !( cs is WarStageNone ) ? "war-dialog-" + cs.StageTemplate.id : "war-dialog" );
            }
            
            Dialog.Title = title;
        }
    }
    
    private void OnDestroy()
    {
        if( profile != null )
        {
            profile.Contests.War.TransitionedOut -= HandleTransitionedToNewHandler;
        }
    }

    private void HandleTransitionedToNewHandler( ContestStageBase newStage )
    {
        // Subscribing to the new stage lets its next transition also reach this dialog.
        newStage.TransitionedOut += HandleTransitionedToNewHandler;
        UpdateWarDetails();
    }
    
    public override void Close()
    {
        profile.Contests.War.UserHaveSeen = true;
        base.Close();
    }
    
    public static void ShowIfInWar()
    {
        if( Session.Instance.Contests.War is WarStageInProgress )
        {
            Session.Instance.Contests.War.ShowMainDialog ();
        }
    }
}

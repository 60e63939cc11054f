/*
 * League home tab. While the league is in progress, it shows the war stage's UI panel and follows
 * war transitions. When the league is waiting, active or in its post phase, it shows the league's
 * own panel. Otherwise it shows a declare prefab. The more-info button runs the contest template's
 * action, falling back to the next available template.
 */
using UnityEngine;

#pragma warning disable 0169

public class KingdomLeagueHomeTab : KingdomLeagueBaseTab
{
    [SerializeField]
    private UIWidget stageContainer;

    [SerializeField]
    private GameObject declarePrefab;

    private WarContestStage war;

    protected override void Populate()
    {
        GameObjectUtils.DestroyChildren(stageContainer, false);
        // Any earlier war subscription is dropped before the content is rebuilt, so an old war
        // cannot redraw the container.
        SetWarHandler(null);

        if (kingdomLeague is KingdomLeagueInProgress) {
            SetWarHandler(Session.Instance.Contests.War);
        }
        else if (kingdomLeague.IsWaitingActiveOrPost()) {
            kingdomLeague.LoadUiPanelInto(stageContainer.gameObject);
        }
        else if (declarePrefab) { 
            NGUITools.AddChild(stageContainer.gameObject, declarePrefab);
        }
    }

    private void HandleWarTransitionedOut(ContestStageBase newHandler)
    {
        SetWarHandler(newHandler as WarContestStage);
    }

    private void SetWarHandler(WarContestStage newHandler)
    {
        if (war != null)
        {
            war.TransitionedOut -= HandleWarTransitionedOut;
        }

        war = newHandler;

        if (war != null)
        {
			war.TransitionedOut += HandleWarTransitionedOut;

			// The panel is loaded from the session's current war, not from newHandler.
			GameObjectUtils.DestroyChildren(stageContainer, false);
			Session.Instance.Contests.War.LoadUiPanelInto(stageContainer.gameObject);
		}
    }

    public void MoreInfoClicked()
    {
        if (kingdomLeague == null || kingdomLeague.ContestTemplate == null)
        {
            // Without a current template, the next available contest's more-info action is used,
            // and nothing runs if no contest is found.
            var ct = Session.Instance.Contests.KingdomLeague.FindAvailableContest();
            if (ct != null)
            {
                Session.Instance.Actions.Run(ct.moreInfoAction);
            }
        }
        else
        {
            Session.Instance.Actions.Run(kingdomLeague.ContestTemplate.moreInfoAction);
        }
    }

    private void OnDestroy()
    {
        // Drops the war subscription so the destroyed tab is no longer called back.
        SetWarHandler(null);
    }
}

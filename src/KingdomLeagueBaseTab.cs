/*
 * Base for kingdom league tabs. It follows the current kingdom league stage through
 * TransitionedOut and calls the subclass's Populate when the stage changes, when the tab is
 * re-enabled and after Start. Stage subscriptions are dropped on disable and on destroy.
 */
using UnityEngine;

public abstract class KingdomLeagueBaseTab : MonoBehaviour
{
    protected KingdomLeagueStage kingdomLeague;
    /// <summary>
    /// Guards Start against running twice. It also stops OnEnable, which Unity first calls before
    /// Start, from doing setup early.
    /// </summary>
    private bool started;

    protected abstract void Populate();

    protected virtual void Start()
    {
        if (started)
        {
            return;
        }

        started = true;

        SetStageHandler(Session.Instance.Profile.Contests.KingdomLeague);
        Started();
    }

    protected virtual void OnEnable()
    {
        if (started) {
            SetStageHandler(Session.Instance.Profile.Contests.KingdomLeague);
            Populate();
        }
    }

    protected virtual void OnDisable()
    {
        SetStageHandler(null);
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

        // Populate runs here on every stage change, after kingdomLeague has been updated, so
        // subclasses read the new stage.
        if (newStage != null)
        {
            newStage.TransitionedOut += SetStageHandler;
            Populate();
        }
    }

    /// <summary>
    /// Hook that runs once after the first setup. By default it populates the tab again.
    /// </summary>
    protected virtual void Started()
    {
        Populate();
    }
}

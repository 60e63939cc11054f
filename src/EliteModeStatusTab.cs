/*
 * Fills a container with the elite-mode stage's own UI panel when that stage is waiting, active or
 * in its post phase, and with a declare prefab otherwise. It tracks the current stage through the
 * TransitionedOut event, which passes in the next stage. SetStageHandler moves the subscription to
 * that stage and rebuilds the content. The subscription is dropped on disable and destroy, and
 * restored on enable once Start has run.
 */
using UnityEngine;

#pragma warning disable 0169

public class EliteModeStatusTab : MonoBehaviour
{
    [SerializeField]
    private UIWidget stageContainer;

    [SerializeField]
    private GameObject declarePrefab;

    /// <summary>
    /// The tracked stage. SetStageHandler moves the TransitionedOut subscription whenever it
    /// replaces this value.
    /// </summary>
    private EliteModeStage stage;
    /// <summary>
    /// Set in Start so that OnEnable, which Unity first calls before Start, does no setup until
    /// Start has run.
    /// </summary>
    private bool started;

    private void Start()
    {
        started = true;

        SetStageHandler(Session.Instance.Profile.Contests.EliteMode);
        Populate();
    }

    private void SetStageHandler(ContestStageBase newStage)
    {
        if (stage != null)
        {
            // The old stage is unsubscribed first, so this handler no longer runs for a stage it
            // has stopped tracking.
            stage.TransitionedOut -= SetStageHandler;
        }

        // A stage that is not an EliteModeStage, or null, leaves stage null with no subscription.
        stage = newStage as EliteModeStage;

        if (stage != null)
        {
            stage.TransitionedOut += SetStageHandler;
            Populate();
        }
    }

    protected virtual void OnEnable()
    {
        if (started)
        {
            SetStageHandler(Session.Instance.Profile.Contests.EliteMode);
            Populate();
        }
    }

    protected virtual void OnDisable()
    {
        SetStageHandler(null);
    }

    private void Populate()
    {
        // Old children are removed before the new panel is added, so panels never stack up in the
        // container.
        GameObjectUtils.DestroyChildren(stageContainer, false);

        if (stage.IsWaitingActiveOrPost())
        {
            stage.LoadUiPanelInto(stageContainer.gameObject);
        }
        else if (declarePrefab)
        {
            NGUITools.AddChild(stageContainer.gameObject, declarePrefab);
        }
    }

    private void OnDestroy()
    {
        SetStageHandler(null);
    }
}

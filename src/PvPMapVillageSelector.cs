/*
 * Shows a village marker on a PvP map in one of three states, along with a row of progress pips.
 * SetStatus shows the object for the given status, either at once or with a FIRE_DURATION alpha
 * fade, and also sets the pips. Completed shows them at full alpha at once, Available fades them
 * in one by one when animated, and Unavailable dims them to 0.25. SetPipPositions places the pips.
 * As the pips fade in, the pip at the chestTrigger index opens the chest dialog with the chest's
 * reward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PvPMapVillageSelector : MonoBehaviour
{
    /// <summary>
    /// Seconds taken by the status alpha fade, and the wait before the final state is applied.
    /// </summary>
    public const float FIRE_DURATION = 0.5f;

    public enum Status
    {
        Completed,
        Available,
        Unavailable,
    }

    public ButtonSymbol Button;

    public GameObject Completed;
    public GameObject Available;
    public GameObject Unavailable;

    public ResourceAmountSymbol PremiumReward;

    public float RandomRangeUp = 100f;
    public float RandomRangeDown = 100f;

    public GameObject PipsParent;
    public UIWidget PipPrefab;

    private readonly List<UIWidget> pips = new List<UIWidget>();

    public UITweener ClickTween;

    public ChestItem chest;

    [Tooltip("Open chest when total steps reach this number")]
    public int chestTrigger;

    private Coroutine SetStatus(Status status, bool animate)
    {
        if (animate)
        {
            // The fade coroutine is not returned; the caller gets only the pip coroutine.
            StartCoroutine(SetStatusFade(status));
        }
        else
        {
            SetStatusNow(status);
        }

        // Stays null unless the pips fade in, so a caller can yield on the result in every case.
        Coroutine coPips = null;

        if (PipsParent)
        {
            switch (status)
            {
                case Status.Completed:
                    coPips = SetPipsActive(false);
                    break;
                case Status.Available:
                    coPips = SetPipsActive(animate);
                    break;
                case Status.Unavailable:
                    PipsParent.SetActive(true);
                    foreach (var pip in pips)
                    {
                        SetPipAlpha(pip, 0.25f);
                    }

                    break;
            }
        }

        var label = GetComponent<LabelSymbol>();
        if (label != null)
        {
            // The label shows the enum name, for example "Available".
            label.SetText(status.ToString());
        }

        return coPips;
    }

    private GameObject GetByStatus(Status status)
    {
        switch (status)
        {
            case Status.Available: return Available;
            case Status.Completed: return Completed;
            case Status.Unavailable: return Unavailable;
        }

        // Reached only for values outside the enum; SetStatusFade then activates nothing.
        return null;
    }

    #region status

    private IEnumerator SetStatusFade(Status status)
    {
        var newObj = GetByStatus(status);

        if (newObj)
        {
            // The new object is activated first so its widgets can fade in, while the others fade
            // out still active and are deactivated by SetStatusNow.
            newObj.SetActive(true);
        }

        foreach (var c in Completed.GetComponentsInChildren<UIWidget>())
        {
            // Each widget fades to 1 only under the object that matches the status, and to 0 under
            // the others.
            TweenAlpha.Begin(c.gameObject, FIRE_DURATION, status == Status.Completed ? 1.0f : 0f);
        }

        foreach (var c in Available.GetComponentsInChildren<UIWidget>())
        {
            TweenAlpha.Begin(c.gameObject, FIRE_DURATION, status == Status.Available ? 1.0f : 0f);
        }

        foreach (var c in Unavailable.GetComponentsInChildren<UIWidget>())
        {
            TweenAlpha.Begin(c.gameObject, FIRE_DURATION, status == Status.Unavailable ? 1.0f : 0f);
        }

        yield return new WaitForSeconds(FIRE_DURATION);

        SetStatusNow(status);
    }

    private void SetStatusNow(Status status)
    {
        // Inactive widgets are included so hidden objects also get their alpha reset, ready for a
        // later fade.
        foreach (var state in Completed.GetComponentsInChildren<UIWidget>(true))
        {
            state.alpha = status == Status.Completed ? 1.0f : 0f;
        }

        foreach (var state in Available.GetComponentsInChildren<UIWidget>(true))
        {
            state.alpha = status == Status.Available ? 1.0f : 0f;
        }

        foreach (var state in Unavailable.GetComponentsInChildren<UIWidget>(true))
        {
            state.alpha = status == Status.Unavailable ? 1.0f : 0f;
        }

        Completed.SetActive(status == Status.Completed);
        Available.SetActive(status == Status.Available);
        Unavailable.SetActive(status == Status.Unavailable);
    }

    #endregion

    #region pips

    private Coroutine SetPipsActive(bool animate)
    {
        PipsParent.SetActive(true);
        Coroutine co = null;

        if (animate)
        {
            co = StartCoroutine(AppearPipsTask());
        }
        else
        {
            foreach (var pip in pips)
            {
                SetPipAlpha(pip, 1f);
            }
        }

        return co;
    }

    private void SetPipAlpha(UIWidget pip, float alpha)
    {
        // Only alpha changes; the pip keeps its RGB color.
        pip.color = new Color(pip.color.r, pip.color.g, pip.color.b, alpha);
    }

    public IEnumerator AppearPipsTask()
    {
        // All pips dim to 0.25 first, then brighten one by one over 0.15 s each, so 5 pips take
        // about 0.75 s.
        foreach (var pip in pips)
        {
            SetPipAlpha(pip, 0.25f);
        }

        for (var i = 0; i < pips.Count; i++)
        {
            var pip = pips[i];
            TweenAlpha.Begin(pip.gameObject, 0.15f, 1f);

            // Needs both a chest and a reward; the dialog opens while the pips keep appearing.
            if (chest != null && i == chestTrigger && chest.Reward != null)
            {
                ChestDialog.Show(chest.Reward);
            }

            yield return new WaitForSeconds(0.15f);

            // Stops the loop when the selector is destroyed during the wait.
            if (this == null)
            {
                break;
            }
        }
    }

    public void SetPipPositions(List<Vector3> pipPositions)
    {
        if (!PipsParent)
        {
            return;
        }

        // Dims the pips already present before ContentFill places a pip at each position through
        // the callback.
        foreach (var pip in pips)
        {
            SetPipAlpha(pip, 0.25f);
        }

        ContentFiller.ContentFill(PipsParent, PipPrefab, pips, pipPositions, (pipAnimation, position) => pipAnimation.transform.position = position);
    }

    #endregion
}

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// <see cref="Toast">Toast</see> stacker that positions toast objects vertically down and animates the process.
/// </summary>
/// <remarks>
/// Use the AmountToShow to determine if a toast will be removed to show the newest toast. If a toast
/// is sticky it will not be removed until it is manually removed through RemoveToast.
/// Toasts will be added immediately when is AddToast is called, though they might be positioned somewhere
/// above the screen if the limit is exceeded.
/// </remarks>
public class ToastStacker : MonoBehaviour
{
    /// <summary>
    /// Amount of toasts to show including sticky toasts.
    /// </summary>
    public int AmountToShow = 2;

    /// <summary> The gap between the toast in local space. </summary>
    public float toastMargin = 10.0f;

    public float slideInDuration = 0.5f;
    public float pushUpDuration = 0.5f;
    public GameObject testToastTemplate;

    /// <summary>
    /// A toast held back until relativeTime reaches Time.
    /// </summary>
    private class ScheduledToast
    {
        public Toast Toast;
        public float Time;
        public ScheduledToast(Toast toast, float time)
        {
            Toast = toast;
            Time = time;
        }
    }

    private readonly List<Toast> toasts = new List<Toast>();
    private Queue<ScheduledToast> schedule = new Queue<ScheduledToast>();
    /// <summary>
    /// Seconds accumulated from deltaTime while this component updates; schedule times are measured
    /// on this clock.
    /// </summary>
    private float relativeTime;
    private float lastToastTime;

    private int NonStickyToastCount
    {
        get
        {
            return toasts.FindAll(a => !a.Sticky).Count;
        }
    }

    public Toast AddToast(GameObject newToastObj)
    {
        return AddToast(NGUITools.AddMissingComponent<Toast>(newToastObj));
    }

    /// <summary>
    /// The toast is first placed below the current last toast and then trimmed and restacked from
    /// the top. Scale is saved before reparenting and restored afterwards so the new parent does
    /// not change its size.
    /// </summary>
    public Toast AddToast(Toast newToast)
    {
        newToast.gameObject.SetActive(true);
        var localScale = newToast.transform.localScale;
        newToast.transform.parent = gameObject.transform;
        newToast.transform.localScale = localScale;
        var localY = 0.0f;
        if (toasts.Any())
        {
            var height = NGUIMath.CalculateRelativeWidgetBounds(gameObject.transform, toasts.Last().transform).min.y;
            localY = height - toastMargin;
        }
        var bounds = NGUIMath.CalculateRelativeWidgetBounds(newToast.transform);
        toasts.Add(newToast);
        newToast.MoveTo(new Vector3(-bounds.max.x, localY - bounds.max.y, 0), 0);
        RemoveExpiredToast();
        RepositionToast();

        return newToast;
    }

    public Toast ScheduleToast(GameObject newToastObj, float delayFromLast)
    {
        return ScheduleToast(NGUITools.AddMissingComponent<Toast>(newToastObj), delayFromLast);
    }

    public Toast ScheduleToast(Toast newToast, float delayFromLast)
    {
        newToast.gameObject.SetActive(false);

        // With no non-sticky toasts showing and none queued, the chain restarts so the new toast appears
        // delayFromLast after now. Otherwise it is queued delayFromLast after the previous
        // scheduled toast; delays 1 and 1 give times now+1 and now+2.
        if (NonStickyToastCount == 0 && schedule.Count == 0)
        {
            lastToastTime = relativeTime - delayFromLast;
        }

        lastToastTime += delayFromLast;
        schedule.Enqueue(new ScheduledToast(newToast, lastToastTime));

        return newToast;
    }

    void Update()
    {
        // At most one scheduled toast is released per frame, even if several are already due.
        if (schedule.Count > 0)
        {
            float time = schedule.Peek().Time;
            if (relativeTime >= time)
            {
                var entry = schedule.Dequeue();
                AddToast(entry.Toast);
            }
        }

        relativeTime += Time.deltaTime;
    }

    /// <summary>
    /// Walks from newest to oldest. Once AmountToShow toasts have been kept, older non-sticky
    /// toasts are removed. Sticky toasts are never removed here but still use up a place.
    /// </summary>
    private void RemoveExpiredToast()
    {
        var remaining = AmountToShow;

        for (int i = toasts.Count - 1; i >= 0; i--)
        {
            var toast = toasts[i];
            if (remaining <= 0 && !toast.Sticky)
            {
                toast.Remove();
                toasts.RemoveAt(i);
            }
            else
            {
                remaining--;
            }
        }
    }

    public void RemoveToast(GameObject notificationItem)
    {
        if (notificationItem == null)
            return;

        var toast = notificationItem.GetComponent<Toast>();
        if (!toast)
        {
            Logger.Warn(@"Missing toast component in notification " + notificationItem);
            return;
        }

        toasts.Remove(toast);
        toast.Remove();
        // Tweens cannot run on an inactive hierarchy, so restacking is skipped then.
        if (gameObject.activeInHierarchy)
        {
            RepositionToast();
        }
    }

    /// <summary>
    /// Returns shown toasts first, then queued toasts in release order.
    /// </summary>
    public System.Collections.Generic.IList<Toast> GetActiveOrQueuedToasts(Predicate<Toast> predicate)
    {
        var list = new List<Toast>();
        list.AddRange(toasts.FindAll(t => predicate(t)));

        foreach (var scheduled in schedule)
        {
            if (predicate(scheduled.Toast))
            {
                list.Add(scheduled.Toast);
            }
        }

        return list;
    }

    public void RemoveAll()
    {
        // Each pass removes the first toast; the loop counter only limits the count to the
        // starting size.
        for (int i = toasts.Count - 1; i >= 0; i--)
        {
            var toast = toasts[0];
            toasts.RemoveAt(0);
            if (toast)
            {
                toast.Remove();
            }
        }

        schedule.Clear();
    }

	/// <summary>
	/// Stacks toasts top-down in list order and sets HasAppeared once each one's slide tween
	/// finishes.
	/// </summary>
	private void RepositionToast()
	{
		float localY = 0;
		foreach (var toast in toasts)
		{
			var bounds = NGUIMath.CalculateRelativeWidgetBounds(toast.transform);
			var tweener = toast.MoveTo(new Vector3(-bounds.min.x, localY - bounds.max.y, 0));
			if (tweener != null)
			{
				tweener.AddOnFinished(() =>
				{
					toast.HasAppeared = true;
				});
			}

            // Each toast moves the next one down by its own height plus toastMargin.
            localY -= bounds.size.y + toastMargin;
		}
	}

    public void AddTestToast()
    {
        GameObject toastNotification = (GameObject)ResourceLoader.Instantiate(testToastTemplate);
        toastNotification.name = @"Test toast " + DateTime.Now.ToString("T");
        AddToast(toastNotification);
    }
}

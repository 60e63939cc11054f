using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's part of a HUD screen: the top corners and centre, the morale display, and the
/// toasters where notifications pile up. It answers the back key when no dialog is open: an
/// override set by the screen goes first, otherwise the player is asked whether to quit.
/// </summary>
public class PlayerHud : MonoBehaviour
{
	public GameObject TopLeft;
	public GameObject TopCenter;
	public GameObject TopRight;
	public GameObject MoraleObject;

	public List<UIAnchor> ScreenAnchors = new List<UIAnchor>();

	public ToastStacker NotificationsToaster;
	public ToastStacker DispatchMissionToaster;

	/// <summary>
	/// The notification toasts made by SpawnNotification().
	/// </summary>
	public Toast NotificationPrefab;

	public Action EscKeyHandleOverride;

	/// <summary>
	/// Adds a toast of the default notification prefab.
	/// </summary>
	public Toast SpawnNotification()
	{
		return SpawnNotification(NotificationPrefab);
	}

	/// <summary>
	/// Adds a toast made from prefab to the notifications, after delay seconds when given.
	/// </summary>
	public Toast SpawnNotification(Toast prefab, float delay = 0f)
	{
		if (prefab == null || NotificationsToaster == null)
		{
			return null;
		}
		GameObject go = NGUITools.AddChild(NotificationsToaster.gameObject, prefab.gameObject);
		Toast toast = go.GetComponent<Toast>();
		return delay > 0f ? NotificationsToaster.ScheduleToast(toast, delay) : NotificationsToaster.AddToast(toast);
	}

	public void PerformEscKeyAction()
	{
		BasicDialog.Show(new BasicDialog.DialogData
		{
			Body = Lang.Tran("quit-game-confirm", "Leave the game?"),
			Buttons = new Dictionary<string, Action>
			{
				{ Lang.Tran("button-yes", "Yes"), Application.Quit },
				{ Lang.Tran("button-no", "No"), null },
			},
		});
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && RootUI.Exists && !RootUI.Instance.HasDialog)
		{
			if (EscKeyHandleOverride != null)
			{
				EscKeyHandleOverride();
			}
			else
			{
				PerformEscKeyAction();
			}
		}
	}
}

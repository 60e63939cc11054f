using System;
using UnityEngine;

/// <summary>
/// Hides its GameObject while any dialog is open and shows it again when the last one closes. With
/// a custom handler set, the handler decides instead, told whether a dialog opened.
/// </summary>
public class HideOnDialog : MonoBehaviour
{
	public Action<bool> CustomHandler;

	private SARootUI root;

	private void Awake()
	{
		root = RootUI.Instance;
		if (root != null)
		{
			root.FirstDialogOpened += HandleOpened;
			root.LastDialogClosed += HandleClosed;
		}
	}

	private void HandleOpened()
	{
		Apply(true);
	}

	private void HandleClosed()
	{
		Apply(false);
	}

	private void Apply(bool opened)
	{
		if (CustomHandler != null)
		{
			CustomHandler(opened);
		}
		else if (this)
		{
			gameObject.SetActive(!opened);
		}
	}

	private void OnDestroy()
	{
		if (root != null)
		{
			root.FirstDialogOpened -= HandleOpened;
			root.LastDialogClosed -= HandleClosed;
		}
	}
}

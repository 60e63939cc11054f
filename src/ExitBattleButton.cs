using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle HUD's retreat (or exit) button: it asks first, with TitleText and a ConfirmText
/// button, and tells Confirmed when the player confirms.
/// </summary>
public class ExitBattleButton : MonoBehaviour
{
	public string TitleText;
	public string ConfirmText;

	public event Action Confirmed;

	private void Start()
	{
		ButtonSymbol button = GetComponent<ButtonSymbol>();
		if (button != null)
		{
			button.OnClick += b => Clicked();
		}
	}

	/// <summary>
	/// Asks whether to leave the battle.
	/// </summary>
	public void Clicked()
	{
		BasicDialog.Show(TitleText, new Dictionary<string, Action>
		{
			{ ConfirmText, Confirm },
			{ Lang.Tran("button-cancel", "Cancel"), null },
		});
	}

	private void Confirm()
	{
		if (Confirmed != null)
		{
			Confirmed();
		}
	}
}

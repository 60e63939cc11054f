/*
 * Wires the dialog's back and close buttons to close it.
 */
using UnityEngine;

public class BattleSetupExtraDialog : BaseDialog
{
	public virtual void Awake()
	{
		Dialog.BackClicked = Close;
		Dialog.CloseClicked = () => Close();
	}
}

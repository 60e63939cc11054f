/*
 * Opens a dialog when the assigned button is clicked, by adding the dialog prefab's object to the
 * root UI.
 */
using UnityEngine;

public class DialogOpenerButton : MonoBehaviour, Symbolic
{
	public BaseDialog DialogPrefab;
	public ButtonSymbol Button;

	public void Start()
	{
		Button.OnClick += this.HandleClick;
	}

	public void OnDestroy()
	{
		Button.OnClick -= this.HandleClick;
	}
	
	void HandleClick (ButtonSymbol Button)
	{
		RootUI.AddDialogPrefab(DialogPrefab.gameObject);
	}
	
}

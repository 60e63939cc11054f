using System;
using UnityEngine;

/// <summary>
/// Turns the click and press messages that the UI camera sends to an object into actions, so any
/// widget with a collider can be tapped without being a button.
/// </summary>
public class ButtonSymbolMessage : MonoBehaviour
{
	public Action OnClickAction;
	public Action<bool> OnPressAction;

	/// <summary>
	/// The receiver on the component's object, added when it has none.
	/// </summary>
	public static ButtonSymbolMessage Get(Component target)
	{
		ButtonSymbolMessage message = target.GetComponent<ButtonSymbolMessage>();
		if (message == null) {
			message = target.gameObject.AddComponent<ButtonSymbolMessage>();
		}
		return message;
	}

	void OnClick()
	{
		if (OnClickAction != null) {
			OnClickAction();
		}
	}

	void OnPress(bool isPressed)
	{
		if (OnPressAction != null) {
			OnPressAction(isPressed);
		}
	}
}

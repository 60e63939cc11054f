using System;
using UnityEngine;

/// <summary>
/// The game's button: reports clicks and presses to its listeners, shows its state (normal,
/// pressed, selected or disabled) on its background, and holds the button's texts.
/// A disabled button ignores touches; EnableUsingDisabledState keeps it working while it looks
/// disabled. Clicks can also be sent by name to ClickTarget, as set up with the button.
/// </summary>
public class ButtonSymbol : MonoBehaviour, Symbolic
{
	public enum ButtonState
	{
		Normal,
		Pressed,
		Selected,
		Disabled,
	}

	[SymbolInternal]
	public UISprite InternalBackground;
	[SymbolInternal]
	public UILabel[] InternalLabels = new UILabel[0];

	[SymbolInternal]
	public string NormalSpriteName;
	[SymbolInternal]
	public string PressedSpriteName;
	[SymbolInternal]
	public string SelectedSpriteName;
	[SymbolInternal]
	public string DisabledSpriteName;
	[SymbolInternal]
	public Color DisabledColour = new Color(0.5f, 0.5f, 0.5f, 1f);

	/// <summary>
	/// The object whose scripts' method named ClickFunctionName is called on each click; the
	/// button's own object when unset.
	/// </summary>
	public GameObject ClickTarget;
	public string ClickFunctionName;

	public event Action<ButtonSymbol> OnClick;
	public event Action<ButtonSymbol, bool> OnPress;

	bool interactable = true;
	ButtonState state = ButtonState.Normal;
	ButtonState stateBeforePress = ButtonState.Normal;
	bool backgroundColourKnown;
	Color backgroundColour;

	void Awake()
	{
		ButtonSymbolMessage message = ButtonSymbolMessage.Get(this);
		message.OnClickAction += HandleClick;
		message.OnPressAction += HandlePress;
	}

	/// <summary>
	/// Whether the button takes touches. Turning it off shows the disabled state; turning it on
	/// leaves a disabled or pressed look for the normal one and keeps a selected one.
	/// </summary>
	public bool Enabled
	{
		get { return interactable; }
		set
		{
			interactable = value;
			if (!value) {
				SetState(ButtonState.Disabled);
			} else if (state == ButtonState.Disabled || state == ButtonState.Pressed) {
				SetState(ButtonState.Normal);
			} else {
				SetState(state);
			}
		}
	}

	public ButtonState State
	{
		get { return state; }
	}

	public void Enable()
	{
		Enabled = true;
	}

	public void Disable()
	{
		Enabled = false;
	}

	/// <summary>
	/// The button keeps working but shows the disabled state, for actions that explain why they
	/// can't be done yet when tapped.
	/// </summary>
	public void EnableUsingDisabledState()
	{
		interactable = true;
		SetState(ButtonState.Disabled);
	}

	public void SetState(ButtonState newState)
	{
		state = newState;
		ShowState(newState);
	}

	/// <summary>
	/// Removes every click listener, then adds newOnClick when given.
	/// </summary>
	public void ResetOnClick(Action<ButtonSymbol> newOnClick = null)
	{
		OnClick = null;
		if (newOnClick != null) {
			OnClick += newOnClick;
		}
	}

	/// <summary>
	/// Sets the text of the button's label at index, or of its LabelSymbol's when the button has
	/// no label there.
	/// </summary>
	public void SetText(string text, int index = 0)
	{
		if (InternalLabels != null && index >= 0 && index < InternalLabels.Length && InternalLabels[index] != null) {
			InternalLabels[index].text = text;
			return;
		}
		LabelSymbol labels = GetComponent<LabelSymbol>();
		if (labels != null) {
			labels.SetText(text, index);
		}
	}

	void HandleClick()
	{
		if (!interactable) {
			return;
		}
		if (OnClick != null) {
			OnClick(this);
		}
		if (!string.IsNullOrEmpty(ClickFunctionName)) {
			// The method may take the button or nothing.
			UICamera.Notify(ClickTarget != null ? ClickTarget : gameObject, ClickFunctionName, this);
		}
	}

	void HandlePress(bool pressed)
	{
		if (!interactable) {
			return;
		}
		// The pressed look is shown over the current state and the state comes back on release;
		// a button that looks disabled keeps that look.
		if (pressed) {
			if (state != ButtonState.Disabled) {
				stateBeforePress = state;
				SetState(ButtonState.Pressed);
			}
		} else if (state == ButtonState.Pressed) {
			SetState(stateBeforePress);
		}
		if (OnPress != null) {
			OnPress(this, pressed);
		}
	}

	void ShowState(ButtonState shown)
	{
		if (InternalBackground == null) {
			return;
		}
		if (!backgroundColourKnown) {
			backgroundColour = InternalBackground.color;
			backgroundColourKnown = true;
		}
		string spriteName = NormalSpriteName;
		switch (shown) {
			case ButtonState.Pressed:
				spriteName = PressedSpriteName;
				break;
			case ButtonState.Selected:
				spriteName = SelectedSpriteName;
				break;
			case ButtonState.Disabled:
				spriteName = DisabledSpriteName;
				break;
		}
		// A state without its own sprite keeps the normal one.
		if (string.IsNullOrEmpty(spriteName)) {
			spriteName = NormalSpriteName;
		}
		if (!string.IsNullOrEmpty(spriteName)) {
			InternalBackground.spriteName = spriteName;
		}
		InternalBackground.color = shown == ButtonState.Disabled ? DisabledColour : backgroundColour;
	}
}

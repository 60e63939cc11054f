using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A message box: an optional title and headline, a body text and a row of buttons. Each button
/// closes the dialog and then runs its action (which may be null). Without buttons the dialog
/// gets a single OK button. The layout comes from the view named in DialogData.
/// </summary>
public class BasicDialog : BaseDialog
{
	/// <summary>
	/// Resources folder of the message box views.
	/// </summary>
	public const string VIEW_FOLDER = "UI/dialogs/basic/";

	/// <summary>
	/// The view of a message box with only a body.
	/// </summary>
	public const string DEFAULT_LAYOUT = "message";

	public class DialogData
	{
		/// <summary>
		/// The view: "message", or a layout with a title and headline such as "title-headline-1".
		/// </summary>
		public readonly string Layout;

		public string Title;
		public string Headline;
		public string Body;

		/// <summary>
		/// Button texts and their actions, in the order they are shown.
		/// </summary>
		public Dictionary<string, Action> Buttons;

		public DialogData() : this(DEFAULT_LAYOUT)
		{
		}

		public DialogData(string layout)
		{
			Layout = string.IsNullOrEmpty(layout) ? DEFAULT_LAYOUT : layout;
		}
	}

	[SerializeField] UILabel titleLabel;
	[SerializeField] UILabel headlineLabel;
	[SerializeField] UILabel bodyLabel;
	/// <summary>
	/// A button in the view that is copied once per button.
	/// </summary>
	[SerializeField] ButtonSymbol buttonTemplate;
	[SerializeField] UIGrid buttonGrid;

	public DialogData Data { get; private set; }

	public static BasicDialog Show(string message)
	{
		return Show(message, null);
	}

	public static BasicDialog Show(string message, Dictionary<string, Action> buttons)
	{
		return Show(new DialogData { Body = message, Buttons = buttons });
	}

	public static BasicDialog Show(DialogData data)
	{
		var prefab = ResourceLoader.Instance.Load(VIEW_FOLDER + data.Layout);
		if (prefab == null) {
			Logger.ErrorCh("UI", "Basic dialog view missing: " + data.Layout);
			return null;
		}
		var dialog = RootUI.AddDialogPrefab<BasicDialog>(prefab);
		if (dialog != null) {
			dialog.Populate(data);
		}
		return dialog;
	}

	void Populate(DialogData data)
	{
		Data = data;
		SetLabel(titleLabel, data.Title);
		SetLabel(headlineLabel, data.Headline);
		SetLabel(bodyLabel, data.Body);
		if (Dialog != null && !string.IsNullOrEmpty(data.Title)) {
			Dialog.Title = data.Title;
		}

		var buttons = data.Buttons;
		if (buttons == null || buttons.Count == 0) {
			buttons = new Dictionary<string, Action> { { Lang.Tran("button-ok", "OK"), null } };
		}

		if (buttonTemplate != null) {
			var parent = buttonGrid != null ? buttonGrid.gameObject : buttonTemplate.transform.parent.gameObject;
			foreach (var button in buttons) {
				AddButton(parent, button.Key, button.Value);
			}
			buttonTemplate.gameObject.SetActive(false);
			if (buttonGrid != null) {
				buttonGrid.Reposition();
			}
		}
	}

	void AddButton(GameObject parent, string text, Action action)
	{
		var go = NGUITools.AddChild(parent, buttonTemplate.gameObject);
		go.name = "Button " + text;
		go.SetActive(true);
		var button = go.GetComponent<ButtonSymbol>();
		button.SetText(text);
		button.ResetOnClick(clicked => {
			Close();
			if (action != null) {
				action();
			}
		});
	}

	static void SetLabel(UILabel label, string text)
	{
		if (label == null) {
			return;
		}
		label.text = text ?? string.Empty;
		label.gameObject.SetActive(!string.IsNullOrEmpty(text));
	}

	protected override string GetDialogContextClassName()
	{
		return "BasicDialog";
	}
}

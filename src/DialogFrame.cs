using System;
using UnityEngine;

/// <summary>
/// The window a dialog is drawn in: its title, its description line and the close and back
/// buttons in its corners. The buttons call OnCloseButton and OnBackButton; a dialog that sets
/// CloseClicked or BackClicked takes the click over, otherwise the dialog is closed.
/// </summary>
public class DialogFrame : MonoBehaviour
{
	[SerializeField] UILabel titleLabel;
	[SerializeField] UILabel descLabel;

	public Action CloseClicked;
	public Action BackClicked;

	public UILabel TitleLabel { get { return titleLabel; } }

	public string Title
	{
		get { return titleLabel != null ? titleLabel.text : string.Empty; }
		set { if (titleLabel != null) titleLabel.text = value; }
	}

	public string Desc
	{
		get { return descLabel != null ? descLabel.text : string.Empty; }
		set { if (descLabel != null) descLabel.text = value; }
	}

	public void OnCloseButton()
	{
		if (CloseClicked != null) {
			CloseClicked();
		} else {
			CloseOwner();
		}
	}

	public void OnBackButton()
	{
		if (BackClicked != null) {
			BackClicked();
		} else {
			CloseOwner();
		}
	}

	void CloseOwner()
	{
		var dialog = GetComponentInParent<SABaseDialog>();
		if (dialog != null) {
			dialog.Close();
		}
	}
}

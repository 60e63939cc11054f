/*
 * Enables the declare button from the war stage's CanStartContest when the player has an alliance;
 * a click starts the contest and re-evaluates the button.
 */
using UnityEngine;

public class WarRoomDeclarePanel : MonoBehaviour
{
	[SerializeField]
	private ButtonSymbol DeclareButton;

	private void Start()
	{
		UpdateDeclareButton();
	}

	private void UpdateDeclareButton()
	{
		Alliance myAlliance = Session.Instance.Profile.Alliance;
		if (myAlliance != null && DeclareButton)
		{
			DeclareButton.Enabled = Session.Instance.Contests.War.CanStartContest();
		}
	}

	public void DeclareButtonClicked()
	{
		Alliance myAlliance = Session.Instance.Profile.Alliance;
		if (myAlliance != null)
		{
			Session.Instance.Contests.War.StartContest();
			UpdateDeclareButton();
		}
	}
}

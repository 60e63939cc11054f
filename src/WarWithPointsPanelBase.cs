/*
 * Fills the alliance-versus-rival block shared by the war-room panels. Start caches both alliances
 * and writes their names. Update, which stops when there is no stage, refreshes the countdown,
 * points and levels. A subclass that overrides Start or Update must call the base version to keep
 * these labels filled, as the result panel does with Start.
 */
using UnityEngine;

/// <summary>
/// Shows names, levels and points for both alliances, read from the stage every frame.
/// </summary>
public class WarWithPointsPanelBase : WarRoomSubPanelBase
{
	[SerializeField]
	private UILabel MyNameLabel;

	[SerializeField]
	private UILabel MyPointsLabel;

	[SerializeField]
	private UILabel MyLevelLabel;

	[SerializeField]
	private UILabel RivalNameLabel;

	[SerializeField]
	private UILabel RivalPointsLabel;

	[SerializeField]
	private UILabel RivalLevelLabel;
	private Alliance myAlliance;
	private Alliance rivalAlliance;

	protected virtual void Start()
	{
		myAlliance = Session.Instance.MyAlliance;
		// Both alliances are fetched once at Start; a rival assigned later is not picked up.
		rivalAlliance = Stage.GetRivalAlliance();
		if (MyNameLabel && myAlliance != null)
		{
			MyNameLabel.text = Session.Instance.MyAlliance.Name;
		}
		if (RivalNameLabel && rivalAlliance != null)
		{
			RivalNameLabel.text = rivalAlliance.Name;
		}
	}

	/// <summary>
	/// The countdown falls back to the translated "FINAL" text. Because this runs each frame, an
	/// expired stage is also nudged on through GetTimeRemainingString.
	/// </summary>
	protected virtual void Update()
	{
		if (Stage == null)
		{
			return;
		}
		if (TimeLeft)
		{
			TimeLeft.text = GetTimeRemainingString(Lang.Tran("war-finaltime", "FINAL"));
		}
		if (myAlliance != null)
		{
			if (MyPointsLabel)
			{
				MyPointsLabel.text = StringUtils.AddCommasToNumber(Stage.GetAlliancePoints(myAlliance.Id));
			}
			if (MyLevelLabel)
			{
				MyLevelLabel.text = EntityConfigUtils.GetLevelString(myAlliance.Level);
			}
		}
		if (rivalAlliance != null)
		{
			if (RivalPointsLabel)
			{
				RivalPointsLabel.text = StringUtils.AddCommasToNumber(Stage.GetAlliancePoints(rivalAlliance.Id));
			}
			if (RivalLevelLabel)
			{
				RivalLevelLabel.text = EntityConfigUtils.GetLevelString(rivalAlliance.Level);
			}
		}
	}

	/// <summary>
	/// The open dialog is closed before the scene switches to the war map.
	/// </summary>
	public void BattleButtonClicked()
	{
		RootUI.Instance.CloseCurrentDialog();
		Session.Instance.Scenes.GoToWarMap();
	}
}

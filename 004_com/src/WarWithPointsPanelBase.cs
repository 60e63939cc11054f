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
		if ((bool)MyNameLabel && myAlliance != null)
		{
			MyNameLabel.text = Session.Instance.MyAlliance.Name;
		}
		if ((bool)RivalNameLabel && rivalAlliance != null)
		{
			RivalNameLabel.text = rivalAlliance.Name;
		}
	}

	protected virtual void Update()
	{
		if (Stage == null)
		{
			return;
		}
		if ((bool)TimeLeft)
		{
			TimeLeft.text = GetTimeRemainingString(Lang.Tran("war-finaltime", "FINAL"));
		}
		if (myAlliance != null)
		{
			if ((bool)MyPointsLabel)
			{
				MyPointsLabel.text = StringUtils.AddCommasToNumber(Stage.GetAlliancePoints(myAlliance.Id));
			}
			if ((bool)MyLevelLabel)
			{
				MyLevelLabel.text = EntityConfigUtils.GetLevelString(myAlliance.Level);
			}
		}
		if (rivalAlliance != null)
		{
			if ((bool)RivalPointsLabel)
			{
				RivalPointsLabel.text = StringUtils.AddCommasToNumber(Stage.GetAlliancePoints(rivalAlliance.Id));
			}
			if ((bool)RivalLevelLabel)
			{
				RivalLevelLabel.text = EntityConfigUtils.GetLevelString(rivalAlliance.Level);
			}
		}
	}

	public void BattleButtonClicked()
	{
		RootUI.Instance.CloseCurrentDialog();
		Session.Instance.Scenes.GoToWarMap();
	}
}

/*
 * Each frame, shows how long ago the war stage started, using GetTimeSinceString, when the label
 * is assigned.
 */
using UnityEngine;

public class WarWaitingPanel : WarRoomSubPanelBase
{
	private void Update()
	{
		if (TimeLeft)
		{
			TimeLeft.text = GetTimeSinceString();
		}
	}
}

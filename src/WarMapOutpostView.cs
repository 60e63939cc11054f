/*
 * Makes one of two child objects visible based on the alliance's faction id, and shows the second
 * whenever the faction config is missing.
 */
using UnityEngine;

public class WarMapOutpostView : MonoBehaviour {

	public GameObject Autobot;
	public GameObject Decepticon;	

	public void SetAlliance(Alliance alliance)
    {
		var faction = alliance.GetFactionConfig();
		if(faction != null && faction.id == "autobot")
        {
			GameObjectUtils.SetActiveIfExists(Autobot, true);
			GameObjectUtils.SetActiveIfExists(Decepticon, false);
		}
		else
		{
			GameObjectUtils.SetActiveIfExists(Autobot, false);
			GameObjectUtils.SetActiveIfExists(Decepticon, true);
		}
    }

}

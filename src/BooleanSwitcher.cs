using UnityEngine;
using System;

/// <summary>
/// Activates one group of objects and deactivates the other according to Enabled.
/// </summary>
public class BooleanSwitcher : MonoBehaviour 
{
	// Array of gameObjects to "enable" with the value of this toggle.
	public GameObject[] enabledWhenTrue = new GameObject[0];
 
	// Array of gameObjects to "enable" with the opposite value of this toggle.
	public GameObject[] enabledWhenFalse = new GameObject[0];
 
	// Our interal enabled value.
	public bool Enabled = false;
	
	public event Action<bool> StateChanged;
 
	void Awake()
	{	
		SetSwitch(Enabled);
	}	
	
	// This function sets the boolean according to the parameter passed in,
	// as opposed to the toggle funciton below that toggles it based on the current value.
	public void SetSwitch(bool enabled)
	{
		Enabled = enabled;
 
		foreach (GameObject go in enabledWhenTrue)
		{
			if(go)
			{
				go.SetActive(enabled);
			}
		}
 
		foreach (GameObject go in enabledWhenFalse)
		{
			if(go)
			{
				go.SetActive(!enabled);
			}
		}
		// Raised on every call, even when the value did not change.
		if(StateChanged != null)
		{
			StateChanged(enabled);
		}
	}
	
	public static void SetSwitch(GameObject root, bool enabled)
	{
		// Includes this root's own switchers; inactive children are skipped.
		BooleanSwitcher[] switchers = root.GetComponentsInChildren<BooleanSwitcher>();
		foreach(BooleanSwitcher switcher in switchers)
		{
			if(switcher)
			{
				switcher.SetSwitch(enabled);			
			}
		}
	}
 
	public void DisableSwitcher()
	{	
		SetSwitch(false);		
	}
	
	public void EnableSwitcher()
	{	
		SetSwitch(true);		
	}
	
	public void ToggleSwitcher()
	{	
		SetSwitch(!Enabled);		
	}
}

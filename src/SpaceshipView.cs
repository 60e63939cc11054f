/*
 * Inherited troop background view that logs a fixed message when disabled.
 */
using UnityEngine;

public class SpaceshipView : TroopLeftAndCentralBackgroundView
{
	private void OnDisable()
	{
		Debug.Log("test");
	}
}

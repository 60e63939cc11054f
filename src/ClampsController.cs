/*
 * Moves each configured clamp slider to its open or closed local position, either at once or
 * through an ease-in-out tween, and shows each clamp's light only when it is closed.
 */
using UnityEngine;

public class ClampsController : MonoBehaviour 
{
	[System.Serializable]
	public class TroopClamp
	{
		[SerializeField]
		public GameObject clampSlider; 
		[SerializeField]
		public Vector3    openPosition;
		[SerializeField]
		public Vector3    closedPosition;	
		[SerializeField]
		public GameObject closedLight;		
	}
	
	[SerializeField]
	public ClampsController.TroopClamp[] clamps;	
	
	[SerializeField]
	float clampAnimationDuration = 0.125f;

	// Inspector set the troop clamps, which behave quite differently
	// from ejector clamps, even though they may start to merge.
	public void SetClamps(bool close, bool animated)
	{
		if(clamps != null)
		{
			foreach(ClampsController.TroopClamp clamp in clamps)
			{
				Vector3 dest = close ? clamp.closedPosition : clamp.openPosition;
				// Opening hides the light immediately. Closing lights it only when the slider
				// arrives, which is at the end of the tween when animated.
				if(!close)
				{
					GameObjectUtils.SetActiveIfExists(clamp.closedLight, false);
				}
				if(animated)
				{
					TweenPosition tween = TweenPosition.Begin(clamp.clampSlider, clampAnimationDuration, dest);
					tween.method = UITweener.Method.EaseInOut;

					// The local function captures close and this iteration's clamp, so each tween
					// lights its own clamp.
					void SetLight() {
						if(close)
						{
							GameObjectUtils.SetActiveIfExists(clamp.closedLight, true);
						}
					}
					tween.AddOnFinished(new EventDelegate.Callback(SetLight));
				}
				else
				{
					clamp.clampSlider.transform.localPosition = dest;
					if(close)
					{
						GameObjectUtils.SetActiveIfExists(clamp.closedLight, true);
					}
				}
			}
		}
	}
}

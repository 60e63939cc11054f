using UnityEngine;

/// <summary>
/// Turns the player's touches on the world view into tile positions.
/// </summary>
public class WorldInputs : TileWorldComponent
{
	/// <summary>
	/// Deploying with the offset aims this share of the screen height above the finger, so the
	/// finger does not hide the spot.
	/// </summary>
	public const float DEPLOY_OFFSET_SCREEN_SHARE = 0.06f;

	/// <summary>
	/// The tile position on the ground under a screen point of view.
	/// </summary>
	public Vector3 GetDeployPositionFromView(WorldView view, Vector3 screenPosition, bool withOffset)
	{
		if (withOffset)
		{
			screenPosition.y += Screen.height * DEPLOY_OFFSET_SCREEN_SHARE;
		}
		Vector3 ground = view.GetGroundPointFromScreen(screenPosition);
		return new Vector3(ground.x, ground.y, 0f);
	}
}

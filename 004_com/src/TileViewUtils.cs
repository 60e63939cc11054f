using UnityEngine;

/// <summary>
/// Between the simulation's tile units and the world view: a tile position (x, y on the ground, z
/// up) is drawn at view (x, z, y), the view's ground being its x/z plane at WorldView.GROUND_OFFSET.
/// </summary>
public static class TileViewUtils
{
	public static Vector3 ModelToView(Vector3 model)
	{
		return new Vector3(model.x, model.z, model.y);
	}

	/// <summary>
	/// The point of the ground, raised by heightOffset, under a screen point of camera; the
	/// camera's own ground point when the ray misses the ground.
	/// </summary>
	public static Vector3 GetGroundPointFromScreen(Camera camera, Vector3 screenPosition, float heightOffset)
	{
		Ray ray = camera.ScreenPointToRay(screenPosition);
		Plane ground = new Plane(Vector3.up, new Vector3(0f, WorldView.GROUND_OFFSET + heightOffset, 0f));
		float distance;
		if (ground.Raycast(ray, out distance))
		{
			return ray.GetPoint(distance);
		}
		Vector3 p = camera.transform.position;
		return new Vector3(p.x, WorldView.GROUND_OFFSET + heightOffset, p.z);
	}

	public static Vector3 GetGroundPointFromScreenCenter(Camera camera)
	{
		return GetGroundPointFromScreen(camera, new Vector3(camera.pixelWidth * 0.5f, camera.pixelHeight * 0.5f, 0f), 0f);
	}
}

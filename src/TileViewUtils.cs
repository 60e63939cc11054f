using UnityEngine;
using Holoville.HOTween;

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
	/// The tile position of the ground, raised by heightOffset, under a screen point of camera;
	/// the camera's own ground point when the ray misses the ground.
	/// </summary>
	public static Vector3 GetGroundPointFromScreen(Camera camera, Vector3 screenPosition, float heightOffset)
	{
		Ray ray = camera.ScreenPointToRay(screenPosition);
		Plane ground = new Plane(Vector3.up, new Vector3(0f, WorldView.GROUND_OFFSET + heightOffset, 0f));
		float distance;
		Vector3 p = ground.Raycast(ray, out distance) ? ray.GetPoint(distance) : camera.transform.position;
		return new Vector3(p.x, p.z, WorldView.GROUND_OFFSET + heightOffset);
	}

	public static Vector3 GetGroundPointFromScreenCenter(Camera camera)
	{
		return GetGroundPointFromScreen(camera, new Vector3(camera.pixelWidth * 0.5f, camera.pixelHeight * 0.5f, 0f), 0f);
	}

	/// <summary>
	/// Where a UI element should go to sit over a point of the 3D view seen through camera: the
	/// point's screen position in the UI root's space, at the element's own depth.
	/// </summary>
	public static Vector3 UIPositionFromView(Camera camera, Vector3 viewPosition, Transform uiTransform)
	{
		Vector3 screen = camera.WorldToScreenPoint(viewPosition);
		if (!RootUI.Exists)
		{
			return new Vector3(screen.x, screen.y, uiTransform.position.z);
		}
		Vector3 ui = RootUI.Instance.transform.TransformPoint(RootUI.Instance.ScreenPositionToUIPosition(screen));
		ui.z = uiTransform.position.z;
		return ui;
	}

	/// <summary>
	/// UIPositionFromView for a point of the current world view.
	/// </summary>
	public static Vector3 UIPositionFromWorldView(Vector3 viewPosition, Transform uiTransform)
	{
		return UIPositionFromView(WorldView.Current.Camera.theCamera, viewPosition, uiTransform);
	}

	/// <summary>
	/// Bounces a transform: it grows to scale times its base size and back in duration seconds.
	/// A bounce still running (current) is stopped first; the new one is returned.
	/// </summary>
	public static Sequence DoBounceAnimation(Transform target, Sequence current, float scale, float duration = 0.3f, float baseScale = 1f)
	{
		if (current != null)
		{
			current.Kill();
		}
		Vector3 rest = Vector3.one * baseScale;
		target.localScale = rest;
		Sequence bounce = new Sequence();
		bounce.Append(HOTween.To(target, duration * 0.5f, new TweenParms().Prop("localScale", rest * scale).Ease(EaseType.EaseOutQuad)));
		bounce.Append(HOTween.To(target, duration * 0.5f, new TweenParms().Prop("localScale", rest).Ease(EaseType.EaseInQuad)));
		bounce.Play();
		return bounce;
	}
}

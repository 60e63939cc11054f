// Stand-in for NGUI (outside code): TweenFOV, changes the field of view of the camera on its object.
using UnityEngine;

public class TweenFOV : UITweener
{
	public float from = 45f;
	public float to = 45f;

	Camera mCam;

	Camera cachedCamera
	{
		get
		{
			if (mCam == null)
			{
				mCam = GetComponent<Camera>();
			}
			return mCam;
		}
	}

	/// <summary>The camera's field of view; 0 without a camera.</summary>
	public float value
	{
		get { return cachedCamera != null ? cachedCamera.fieldOfView : 0f; }
		set
		{
			if (cachedCamera != null)
			{
				cachedCamera.fieldOfView = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = factor >= 1f ? to : from + (to - from) * factor;
	}

	/// <summary>Changes the field of view from the current one to fov over duration seconds.</summary>
	public static TweenFOV Begin(GameObject go, float duration, float fov)
	{
		TweenFOV comp = UITweener.Begin<TweenFOV>(go, duration);
		comp.from = comp.value;
		comp.to = fov;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
		}
		return comp;
	}
}

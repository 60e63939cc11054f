using UnityEngine;

/// <summary>
/// A camera move the iso camera hands control to for a while: it follows an entity in its own
/// way (DoCameraLogic) until it is cancelled, then takes the camera back to where it was when it
/// started, over its return duration (or at once).
/// </summary>
public abstract class SpecialCamera
{
	protected TileEntity targetEntity;

	private bool running;
	private bool returning;
	private float returnTime;
	private Vector3 homePosition;
	private Quaternion homeRotation;
	private Vector3 leavePosition;
	private Quaternion leaveRotation;

	public bool IsRunning()
	{
		return running;
	}

	public virtual void StartFollowingEntity(TileEntity entity, Camera camera, Vector3 currentGroundPos)
	{
		targetEntity = entity;
		if (!running)
		{
			homePosition = camera.transform.position;
			homeRotation = camera.transform.rotation;
		}
		running = true;
		returning = false;
	}

	/// <summary>
	/// Stops following entity when it is the one followed; immediate puts the camera back at once.
	/// </summary>
	public void StopFollowingEntity(TileEntity entity, Camera camera, bool immediate)
	{
		if (entity == targetEntity)
		{
			CancelCamera(camera, !immediate);
		}
	}

	/// <summary>
	/// Ends the move: the camera goes back to where it was, over the return duration when
	/// animated, otherwise at once.
	/// </summary>
	public void CancelCamera(Camera camera, bool animated)
	{
		if (!running || returning)
		{
			return;
		}
		if (animated && GetReturnDuration() > 0f)
		{
			returning = true;
			returnTime = 0f;
			leavePosition = camera.transform.position;
			leaveRotation = camera.transform.rotation;
		}
		else
		{
			camera.transform.position = homePosition;
			camera.transform.rotation = homeRotation;
			running = false;
		}
	}

	/// <summary>
	/// Moves the camera for this frame.
	/// </summary>
	public void Update(Camera camera)
	{
		if (!running)
		{
			return;
		}
		if (returning)
		{
			returnTime += Time.deltaTime;
			float t = Mathf.Clamp01(returnTime / GetReturnDuration());
			camera.transform.position = Vector3.Lerp(leavePosition, homePosition, t);
			camera.transform.rotation = Quaternion.Slerp(leaveRotation, homeRotation, t);
			if (t >= 1f)
			{
				returning = false;
				running = false;
			}
			return;
		}
		DoCameraLogic(camera);
	}

	/// <summary>
	/// Whether the player's touch has just cancelled the move.
	/// </summary>
	public virtual bool CancelledByTouch()
	{
		return running && !returning && Input.GetMouseButtonDown(0);
	}

	protected abstract void DoCameraLogic(Camera theCamera);

	protected virtual float GetReturnDuration()
	{
		return 0f;
	}
}

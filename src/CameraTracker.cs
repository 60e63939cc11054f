/*
 * Turns the local camera's pan and height into Camera inputs while a battle is started, sampling
 * on every tick and on every drag or zoom. The first sample is sent at once with a tickCount of 1.
 * After that, a pending input is handed to the world input provider and filled in later, once the
 * camera has moved far enough and enough ticks have passed. At most MAX_COMMITS movements are
 * filled in.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class CameraTracker : TileWorldComponent
{
	IsoCamera camera;

	BattleDirector director;

	Vector2 start;

	Vector2 end;

	float startFov;

	float endFov;

	uint trackingTick;

	bool commited;

	bool started;

	int commitCount;

	/// <summary>
	/// Minimum ticks a movement must span before it is filled in.
	/// </summary>
	int COMMIT_INTERVAL = 10;

	int MAX_COMMITS = 50;

	/// <summary>
	/// Input is either the pending movement or null, and null means the next call starts a new
	/// pending movement.
	/// </summary>
	PlayerInputTO input = new PlayerInputTO();

	public CameraTracker()
	{
	}

	public override void OnPromotedToPrimaryWorld()
	{
		camera = WorldView.Current.Camera;
		camera.OnDragOrZoomChange += TrackCamera;
		director = World.FindComponent<BattleDirector>();
	}

	public override void OnDemotedFromPrimaryWorld()
	{
		if (camera != null)
		{
			camera.OnDragOrZoomChange -= TrackCamera;
		}
	}

	public override void Tick(float deltaTime)
	{
		TrackCamera();
	}

	public void TrackCamera(bool changed)
	{
		TrackCamera();
	}

	public void TrackCamera()
	{
		if (director != null && director.Stage == BattleDirectorStage.Started)
		{
			var cam = camera.GetCurrentPan();
			var fov = camera.CameraHeight;
			track(cam, fov, World.TickNumber);
		}
	}

	void track(Vector2 cam, float fov, uint tickNumber)
	{
		// Only a repeat call in the tick that set trackingTick is skipped.
		if (trackingTick == tickNumber)
		{
			return;
		}

		if (commitCount >= MAX_COMMITS)
		{
			return;
		}

		if (!started)
		{
			input.type = PlayerInputTO.Type.Camera;
			input.camera = new PlayerInputCameraTO { fov = fov, x = cam.x, y = cam.y, tickCount = 1 };

			World.InputProvider.TrackCamera(input);
			started = true;
			trackingTick = tickNumber;
			// Dropping the reference makes the next call begin the first pending movement.
			input = null;
			return;
		}
		if (input == null)
		{
			startTrackingNextMovement(cam, fov, tickNumber);
			return;
		}

		// sqrMagnitude above 2 means a pan of more than about 1.41 units; a move from (0,0) to
		// (1,1) gives exactly 2 and does not count.
		var distSqr = (cam - start).sqrMagnitude;
		var dfov = Math.Abs(fov - startFov);

		if (distSqr > 2 || dfov > 1)
		{
			// With COMMIT_INTERVAL 10, a movement that started at tick 100 is filled in at tick
			// 111 or later, and that fill gives a tickCount of 11 or more.
			if ((tickNumber - trackingTick) > COMMIT_INTERVAL)
			{
				commitCount++;
				input.type = PlayerInputTO.Type.Camera;
				input.camera = new PlayerInputCameraTO { fov = fov, x = cam.x, y = cam.y, tickCount = tickNumber - trackingTick };
				input = null;
			}
		}
		else
		{
			// Small moves only refresh the tick number; start stays fixed, so slow drift adds up
			// until it passes a threshold.
			input.tickNumber = tickNumber;
		}
	}

	private void startTrackingNextMovement(Vector2 cam, float fov, uint tickNumber)
	{
		if (commitCount >= MAX_COMMITS)
		{
			return;
		}
		startFov = fov;
		start = cam;
		trackingTick = tickNumber;
		input = new PlayerInputTO();
		input.type = PlayerInputTO.Type.Camera;
		World.InputProvider.TrackCamera(input);
	}
}

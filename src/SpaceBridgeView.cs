/*
 * Background scene for the space bridge. Its camera rides an animation whose playback speed is
 * frozen at 0. Each frame, Update moves the animation's normalized time toward a target with
 * SmoothDamp. It also exposes the troop container and the prefabs that the director places.
 */
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.model;
using UnityEngine;

public class SpaceBridgeView : DialogBackgroundSceneView<SpaceBridgeView>
{
	[SerializeField]
	Animation cameraRailsAnimation;
	public Troop3DContainer TroopContainer;
	public GameObject RemoveVfxPrefab;
	public GameObject GenericRewardPrefab;
	public Material HighlightTroopMaterial;
	
	float cameraPosition;
	float cameraSpeed;
	float cameraVelocity;
	AnimationState cameraState;
	GameObject genericRewardInstance;
	Camera mainCamera;
	
	protected override void Awake()
	{
		if(this.cameraRailsAnimation != null)
		{
			// The first state of the rails animation is taken as the camera track, and its speed
			// is set to 0 so that only Update moves it.
			IEnumerator states = cameraRailsAnimation.GetEnumerator();
			states.MoveNext();
			this.cameraState = states.Current as AnimationState;
			this.cameraState.normalizedSpeed = 0.0f;
			this.mainCamera = cameraRailsAnimation.GetComponentInChildren<Camera>();
		}
		base.Awake();
	}

	protected override List<Camera> GetCameras()
	{
		// Dunno why this is re-parented on load, but fix it
		if(this.mainCamera != null)
		{
			var returnValue = new List<Camera>();
			returnValue.Add(this.mainCamera);
			return returnValue;
		}

		return base.GetCameras();
	}

	/// <summary>
	/// Position is the normalized time, where 0 is the start of the rails. Speed is the SmoothDamp
	/// smoothing time, so a larger value moves more slowly.
	/// </summary>
	public void SetCameraPosition(float position, float speed)
	{
		this.cameraPosition = position;
		this.cameraSpeed = speed;
		cameraRailsAnimation.Play();
	}

	public void ShowGenericReward()
	{
		// At most one generic reward instance exists at a time.
		if(this.genericRewardInstance == null)
		{
			this.genericRewardInstance = GameObject.Instantiate(this.GenericRewardPrefab) as GameObject;
			this.genericRewardInstance.transform.SetParent(this.transform, false);
		}
	}
	
	public void ClearGenericReward()
	{
		if(this.genericRewardInstance != null)
		{
			GameObject.Destroy(this.genericRewardInstance);
		}
	}

	void Update()
	{
		if(this.cameraState != null)
		{
			this.cameraState.normalizedTime = Mathf.SmoothDamp(this.cameraState.normalizedTime, this.cameraPosition, ref cameraVelocity, this.cameraSpeed);
		}
	}
}

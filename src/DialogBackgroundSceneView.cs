using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Loads a background for the current dialog of a specified type. It will associate the background to current
/// dialog at the moment in time when it's instantiated.
///
/// The background object will be parented under RootUI for access to UI cameras.
/// </summary>
public class DialogBackgroundSceneView<ConcreteView> : MonoBehaviour
	where ConcreteView : DialogBackgroundSceneView<ConcreteView> 
{
	/// <summary>
	/// Currently active instance. Only a single instance is allowed unless the old one self-destructed.
	/// </summary>
	public static ConcreteView Instance { get; private set; }

	/// <summary>
	/// Seconds; fallback used when a keyframe sets no tween duration.
	/// </summary>
	const float CAMERA_TWEEN_DURATION = 0.5f;

	/// <summary>
	/// Dialog associated with the background on instantiation.
	/// </summary>
	[NonSerialized]
	public SABaseDialog BackgroundForDialog;

	/// <summary>
	/// Manages the background's lifetime together with the dialog.
	/// </summary>
	private DialogSceneHandle handle;

	/// <summary>
	/// Camera blur. Added to each camera from GetCameras().
	/// </summary>
	private CameraBackgroundUIBlur backgroundBlur;

	/// <summary>
	/// Does nothing if an instance already exists or the asset is null or fails to load as a
	/// GameObject.
	/// </summary>
	public static void Ensure( UnityAsset unityAsset, bool withDialogHandle = true )
	{
		if( ( Instance == null ) && (unityAsset != null) )
		{
			GameObject sceneAsset = ResourceLoader.Instance.Load( unityAsset ) as GameObject;
			if( sceneAsset != null )
			{
				Ensure( sceneAsset, withDialogHandle );
			}
		}
	}
		
	/// <summary>
	/// Unlike the asset overload, this always instantiates and replaces Instance, even if one
	/// exists.
	/// </summary>
	public static void Ensure( GameObject loaded, bool withDialogHandle = true )
	{
		// load
		Instance = Instantiate( loaded ).GetComponent< ConcreteView >();
		
		// setup
		Instance.Setup( withDialogHandle );
	}
	
	/// <summary>
	/// Link the background with dialog. Instantiates a handle for management of the lifetime of the objects.
	///
	/// If there is no current dialog at the moment of instantiation, then some other method has to assign
	/// the dialog to <see cref="BackgroundForDialog"/>.
	///
	/// Otherwise no dialog handle would be instantiated and the background would be destroyed when it's
	/// no longer in use.
	/// </summary>
	private void Setup( bool withDialogHandle = true )
	{
		if( BackgroundForDialog == null )
		{
			// A dialog set before Setup takes precedence over the current dialog.
			BackgroundForDialog = RootUI.Instance.GetCurrentDialog();
		}
			
		// attach handle
		if( BackgroundForDialog )
		{
			// Without a handle, the background is not destroyed when the dialog closes.
			if( withDialogHandle )
			{
				handle = BackgroundForDialog.gameObject.AddComponent< DialogSceneHandle >();
				handle.Setup( gameObject, BackgroundForDialog );
			}
		}
	}

	/// <summary>
	/// Called within Awake(). Used to get the list of cameras on which to apply background.
	/// </summary>
	protected virtual List< Camera > GetCameras()
	{
		return new List< Camera >();
	}

	protected virtual void Awake()
	{
		// Add this camera to ignore layer.
		WorldDisabler.Attach( transform );

		// Get polymorphic camera list.
		List< Camera > cameras = GetCameras();
			
		// Attach background blur and blur in this dialog.
		if( WolfDevice.IsBlurSupported() && ( cameras.Count > 0 ) )
		{
			backgroundBlur = gameObject.AddComponent< CameraBackgroundUIBlur >();
			backgroundBlur.SetCameras( cameras, false );
		}
		
		// If no blur, darken the background instead.
		else
		{
			// Darkening is the fallback when blur is unsupported or no cameras were supplied.
			RootUI.Instance.BackgroundAlpha = 0.5f;
		}
	}
	
	void OnEnable()
	{
		// Hide UI while a 3D is present.
		RootUI.Instance.SetBackgroundVisible( false );
	}

	void OnDestroy()
	{
		// If Instance has not been reassigned, we're on deactivation branch.
		if( Instance == this )
		{
			// Only the current instance restores the UI; a replaced, older instance leaves the
			// newer one's state alone.
			Instance = null;
					
			// restore UI.
			if( RootUI.HasInstance() )
			{
				RootUI.Instance.SetBackgroundVisible( true );
			}
            Resources.UnloadUnusedAssets();
		}
	}
	
	/// <summary>
	/// Destroys whichever object is currently Instance, which need not be this one.
	/// </summary>
	public void DestroyInstance()
	{
		if( Instance != null )
		{
			Destroy( Instance.gameObject );
		}
	}
	
	public void RemoveDialogHandle()
	{
		if( handle != null )
		{
			// The background is unlinked before the handle is destroyed, since the handle's
			// OnDestroy would otherwise destroy the background as well.
			handle.Unlink();
			Destroy( handle );
			handle = null;
		}
	}

	/// <summary>
	/// Blurs out the background rendering. Only has effect on non-low-end devices.
	/// </summary>
	public void BlurOut()
	{
		if( backgroundBlur != null )
		{
			backgroundBlur.BlurOutCamera();
		}
	}

	/// <summary>
	/// Blurs in the background rendering. Only has effect on non-low-end devices.
	/// </summary>
	public void BlurIn()
	{
		if( backgroundBlur != null )
		{
			backgroundBlur.RemoveBlur();
		}
	}

	/// <summary>
	/// Stores the transform of a camera for animating between several positions over the flow of a tutorial.
	/// Call Capture() and then SetOn().
	/// </summary>
	public class CameraKeyframe
	{
		// Stored properties.
		public Quaternion rotation;
		public Vector3 position;
		public float fov;

		// Tween settings.
		public float? translationDuration;
		public float? rotationDuration;
		
		// stores the transform from source camera
		public void Capture( Camera source )
		{
			// Rotation is stored as local but position as world; SetOn restores them in the same
			// spaces.
			rotation = source.transform.localRotation;
			position = source.transform.position;
			fov = source.fieldOfView;

			// deactivate since it will interfere with others otherwise.
			source.gameObject.SetActive( false );
		}
		
		// sets the transform on destination camera. camera should have moved enabled state, not null
		public void SetOn( Camera source, bool animate )
		{
			if( animate )
			{
				TweenRotationQuat tRot = TweenRotationQuat.Begin( source.gameObject, rotationDuration ?? CAMERA_TWEEN_DURATION, rotation );
				tRot.method = UITweener.Method.EaseInOut;
						
				// The final flag presumably makes the tween use world space, matching the captured
				// world position.
				TweenPosition tPos = TweenPosition.Begin( source.gameObject, translationDuration ?? CAMERA_TWEEN_DURATION, position, true );
				tPos.method = UITweener.Method.EaseInOut;

				// FOV always uses the default duration; no keyframe setting overrides it.
				TweenFOV tFov = TweenFOV.Begin( source.gameObject, CAMERA_TWEEN_DURATION, fov );
				tFov.method = UITweener.Method.EaseInOut;
			}
			else
			{
				source.transform.localRotation = rotation;
				source.transform.position = position;
				source.fieldOfView = fov;
			}
		}
	}
}

/*
 * Drives a perspective camera over the ground plane y = 0. It handles mouse-wheel and two-finger
 * pinch zoom, single-pointer drag panning that coasts after release, HOTween pans and height
 * animations, screen shake, and handing the camera to special follow cameras. Update turns input
 * into target values (smoothPos, smoothHeight). LateUpdate eases the transform toward those
 * targets unless a tween or special camera owns it, then tilts the camera by height and pushes it
 * back inside hardBounds. Height is measured along the forward ray from smoothPos to the ground,
 * so changing height slides the camera along its view direction. Shadow distance is scaled by
 * height only while this camera renders.
 */
using Holoville.HOTween;
using System;
using UnityEngine;

public class IsoCamera : MonoBehaviour
{
	public bool Draggable = true;

	/// <summary>
	/// Screen pixels the pointer must travel from its press point before startedDragging is set and
	/// tweens are killed.
	/// </summary>
	public float dragStartedStatePixelThreshold = 20f;

	public bool canZoom = true;

	public bool canPan = true;

	/// <summary>
	/// Gets the current singleton.
	/// </summary>
	/// <value>The current.</value>
	public static IsoCamera Current { get; private set; }

	/// <summary>
	/// minZoom and maxZoom are camera heights. They clamp addZoom and set the range that
	/// RotateCameraByHeight maps to pitch. SetUpForWorldType overwrites them.
	/// </summary>
	public float minZoom = 2f;

	public float maxZoom = 24f;

	public float minAngle = 40;

	public float maxAngle = 50;

	public Camera theCamera;

	/// <summary>
	/// Shake jitters only this object's local x and z; with no holder assigned there is no shake.
	/// </summary>
	public GameObject ShakeHolder;

	/// <summary>
	/// The box is expressed in the camera frame captured in originalMatrix at Awake, not in world
	/// space. CameraCorners and OnDrawGizmos both map it through that matrix.
	/// </summary>
	[UnityEngine.SerializeField]
	private Bounds hardBounds;

	/// <summary>
	/// Applied to the root UI background only on devices without blur support.
	/// </summary>
	public float UIOverlayAlpha = 0.5f;

	/// <summary>
	/// True while a two-finger pinch is under way. The first pinch frame only records the anchor
	/// and does not zoom.
	/// </summary>
	bool zooming = false;

	Plane groundPlane;

	// screen position of the mouse when we started dragging
	Vector3 mouseDownScreenPos;

	/// <summary>
	/// Ground point under the pointer, or under the pinch centre, when a drag or pinch began.
	/// Panning moves the camera by the gap between this point and the current ground hit, so the
	/// point stays under the finger.
	/// </summary>
	Vector3 mouseDownPos;

	/// <summary>
	/// Screen position at the last applied drag step. Moves under 0.1 px count as holding still.
	/// </summary>
	Vector3 lastDragMousePosition;

	bool startedDragging;

	/// <summary>
	/// Set as soon as a press starts a drag, before the pixel threshold; startedDragging only
	/// follows once the threshold is passed.
	/// </summary>
	bool dragging;

	/// <summary>
	/// Pixel distance between the two touches on the previous frame; pinch zoom uses its change
	/// from frame to frame.
	/// </summary>
	float touchDistance;

	/// <summary>
	/// Set by the Soft pan methods and cleared only by HardPanToPosition. While it is set, Update
	/// keeps reading input even while a pan tween is running.
	/// </summary>
	bool softPanning;

	/// <summary>
	/// How much to dull the intitia
	/// </summary>
	public float initiaMultiplier = 0.8f;

	/// <summary>
	/// Where to cut off the initia. Saves calculations if near zero.
	/// </summary>
	public float initiaCutOff = 0.01f;

	/// <summary>
	/// shakeIntensity drops by shakeDecay per second until it reaches zero.
	/// </summary>
	float shakeIntensity;

	float shakeDecay;

	public float CameraTweenTime = 1.6f;

	public EaseType CameraTweenEaseType = EaseType.EaseInOutQuad;

	/// <summary>
	/// Running average of the per-frame drag delta in world units. After release it is shrunk each
	/// idle frame and added to the camera position to make the view coast.
	/// </summary>
	Vector3 initia = Vector3.zero;

	private float inverseAttrition = 1f;

    public bool IsPlaneHorizontal = true;

	/// <summary>
	/// Target height for the SmoothDamp in LateUpdate; zero or below means no height easing. The
	/// CameraHeight setter resets it to -1 so that tweens and direct sets are not fought by the
	/// smoother.
	/// </summary>
	float smoothHeight = -1;

	/// <summary>
	/// Cached height, left at -1 until Start computes it.
	/// </summary>
	private float _camHeight=-1;

	/// <summary>
	/// Camera-to-world matrix taken at Awake. It is the fixed frame for hardBounds and the gizmo,
	/// so later camera moves do not move the bounds.
	/// </summary>
	protected Matrix4x4 originalMatrix = Matrix4x4.identity;

	/// <summary>
	/// Key points of the current view and of hardBounds, used by the bound checks. The ...Screen
	/// fields are view-space coordinates from worldToCameraMatrix, so x grows to the camera's right
	/// and y upward in its view.
	/// </summary>
	private struct CameraCorners
	{
		public Vector3 bottomLeftFrustumWorld;
		public Vector3 topRightFrustumWorld;
		public Vector3 leftFrustumWorld;

		public Vector3 bottomLeftBoundWorld;
		public Vector3 topRightBoundWorld;

		public Vector3 bottomLeftFrustumScreen;
		public Vector3 topRightFrustumScreen;

		public Vector3 bottomLeftBoundScreen;
		public Vector3 topRightBoundScreen;

        /// <summary>
        /// The frustum corners are viewport points (0,0) and (1,1) projected onto a plane through
        /// the bounds centre. leftFrustumWorld uses viewport x = -0.5, half a screen left of the
        /// left edge. The bounds min and max are taken to world space through the Awake matrix.
        /// </summary>
        public CameraCorners(Camera camera, Matrix4x4 cameraBindposeMatrix, Bounds bounds)
        {
            bottomLeftFrustumWorld = ViewportOnBound(camera, cameraBindposeMatrix, bounds, new Vector3(0, 0, 1));
            topRightFrustumWorld = ViewportOnBound(camera, cameraBindposeMatrix, bounds, new Vector3(1, 1, 1));
            leftFrustumWorld = ViewportOnBound(camera, cameraBindposeMatrix, bounds, new Vector3(-0.5f, 1, 1));
            bottomLeftBoundWorld = cameraBindposeMatrix.MultiplyPoint(bounds.min);
            topRightBoundWorld = cameraBindposeMatrix.MultiplyPoint(bounds.max);

            bottomLeftFrustumScreen = camera.worldToCameraMatrix.MultiplyPoint(bottomLeftFrustumWorld);
            topRightFrustumScreen = camera.worldToCameraMatrix.MultiplyPoint(topRightFrustumWorld);
            bottomLeftBoundScreen = camera.worldToCameraMatrix.MultiplyPoint(bottomLeftBoundWorld);
            topRightBoundScreen = camera.worldToCameraMatrix.MultiplyPoint(topRightBoundWorld);
        }

        private static Vector3 ViewportOnBound(Camera camera, Matrix4x4 cameraBindposeMatrix, Bounds bounds, Vector3 point)
        {
            // Column 2 of a camera-to-world matrix is the camera's +z in world space. Unity
            // cameras look down -z, so negating it gives the original view direction, which
            // becomes the plane normal.
            Vector4 worldSpaceCameraCenterDirection = -cameraBindposeMatrix.GetColumn(2);
            Vector3 dirBis = new Vector3(worldSpaceCameraCenterDirection.x, worldSpaceCameraCenterDirection.y, worldSpaceCameraCenterDirection.z);

            Plane plan = new Plane(dirBis, cameraBindposeMatrix.MultiplyPoint(bounds.center));
            Ray ray = camera.ViewportPointToRay(point);
            float distToClosestPoint;
            plan.Raycast(ray, out distToClosestPoint);
            return ray.GetPoint(distToClosestPoint);
        }
	}

	/// <summary>
	/// HOTween animates this property by name in AnimateCameraHeight, so each tween step goes
	/// through the setter.
	/// </summary>
	public float CameraHeight
	{
		get { return _camHeight; }
		set
		{
			smoothHeight = -1;
			SetCameraHeight(value); 
		}
	}

	//set the current zoom
	void SetCameraHeight(float value) 
	{
		// Casts from smoothPos along forward to the ground, then puts smoothPos value units back
		// from that hit. The looked-at ground point stays fixed and only the distance changes. For
		// example, value 12 places the target 12 units up the view ray. Only the target moves;
		// LateUpdate eases the transform toward it.
		Vector3 center = smoothPos;
		Ray r = new Ray(center, theCamera.transform.forward);
		float dist;
		groundPlane.Raycast(r, out dist);
		Vector3 hit = r.GetPoint(dist);

		smoothPos = hit - theCamera.transform.forward * value;
		_camHeight = value;
	}

    /// <summary>
    /// In OnPreCull the shadow distance becomes multiplier × height, never below
    /// shadowMinDistanceAndroid.
    /// </summary>
    [HeaderAttribute("Shadows")]
    public float shadowDistanceMultiplier = 1.0f;

    public float shadowMinDistanceAndroid = 65f;

    public float shadowMinDistanceiOS = 20f;

    private void Awake()
    {
        // Recorded before any OnPreCull override so OnPostRender can restore the project value.
        originalShadowDistance = QualitySettings.shadowDistance;

        if (theCamera == null)
        {
            theCamera = GetComponent<Camera>();
            if (theCamera == null)
                theCamera = Camera.main;
        }

		groundPlane = new Plane(Vector3.up, 0);

		// Captured before the camera has moved, so hardBounds stays tied to the starting pose.
		originalMatrix = theCamera.cameraToWorldMatrix;

        if (WolfDevice.IsBlurSupported())
        {
            var blurbg = gameObject.AddComponent<CameraBackgroundUIBlur>();
            System.Collections.Generic.List<Camera> cameras = new System.Collections.Generic.List<Camera>();
            cameras.Add(theCamera);

            blurbg.SetCameras(cameras, true);
        }
		else
		{
			RootUI.Instance.BackgroundAlpha = UIOverlayAlpha;
		}

		//set up the initial smoothed values;
		smoothPos = theCamera.transform.position;
    }

	void Start()
	{
		// Computed in Start because it needs smoothPos and groundPlane, which Awake sets up.
		_camHeight = ComputeCameraHeight();
	}

	void OnEnable()
	{
		// The last instance to be enabled becomes Current; disabling an instance does not clear
		// it.
		Current = this;
	}

	/// <summary>
	/// Forces re-evaluation of the expensive-to-compute height. The recorded heighted is based on the previously stored
	/// position and angle, which means updated to the angle will incorrectly impact the computed height. This method 
	/// makes a more expensive, but more correct computation.
	/// </summary>
	/// <returns>Height.</returns>
	float ComputeCameraHeight()
	{
		// Height is the distance from smoothPos to where its forward ray meets the ground.
		Vector3 lp = smoothPos;
		Ray r = new Ray(lp, theCamera.transform.forward);
		float dist;
		groundPlane.Raycast(r, out dist);
		Vector3 hit = r.GetPoint(dist);
		return (lp - hit).magnitude;
	}

	/// <summary>
	/// Picks the zoom range and bounds size for battle or canvas. Low-performance devices get the
	/// low-LOD max height and extents in both modes. Only the extents change, so the bounds centre
	/// is kept. Outside battle the sound listener follows the camera.
	/// </summary>
	public void SetUpForWorldType(bool forBattle)
	{
		if (forBattle)
		{
			minZoom = GameFeatures.Instance.Camera_HeightBattleMin;

			if(WolfDevice.IsLowPerformance)
			{
				maxZoom = GameFeatures.Instance.Camera_HeightLowLodMax;
				hardBounds.extents = new Vector3(GameFeatures.Instance.Camera_ExtentsLowLod[0], GameFeatures.Instance.Camera_ExtentsLowLod[1], GameFeatures.Instance.Camera_ExtentsLowLod[2]);		
			}
			else
			{
				maxZoom = GameFeatures.Instance.Camera_HeightBattleMax;
				hardBounds.extents = new Vector3(GameFeatures.Instance.Camera_ExtentsBattle[0], GameFeatures.Instance.Camera_ExtentsBattle[1], GameFeatures.Instance.Camera_ExtentsBattle[2]);
			}
		}
		else
		{		
			minZoom = GameFeatures.Instance.Camera_HeightCanvasMin;

			if(WolfDevice.IsLowPerformance)
			{
				maxZoom = GameFeatures.Instance.Camera_HeightLowLodMax;
				hardBounds.extents = new Vector3(GameFeatures.Instance.Camera_ExtentsLowLod[0], GameFeatures.Instance.Camera_ExtentsLowLod[1], GameFeatures.Instance.Camera_ExtentsLowLod[2]);
			}
			else
			{
				maxZoom = GameFeatures.Instance.Camera_HeightCanvasMax;
				hardBounds.extents = new Vector3(GameFeatures.Instance.Camera_ExtentsCanvas[0], GameFeatures.Instance.Camera_ExtentsCanvas[1], GameFeatures.Instance.Camera_ExtentsCanvas[2]);	
			}
		}

		isInBattle = forBattle;
	}

	void Update()
	{
		// canPan gates all zoom and drag input. A hard pan tween also blocks input until it ends.
		if(canPan)
		{
			if(!IsPanning() || softPanning)
			{
				float scroll = Input.GetAxis("Mouse ScrollWheel");

				// Scrolling the wheel forward gives positive scroll, which lowers the height and
				// zooms in. The zero offset resets smoothPos to the current transform, which also
				// halts any earlier eased pan.
				if (scroll != 0 && Draggable)
				{
					KillTweenAnimations();
					addZoom(-scroll * GameFeatures.Instance.Camera_ZoomFactorMouse, Vector3.zero);
				}

				if (Input.touchCount == 2 && IsDraggable)
				{
					KillTweenAnimations();

					//don't shake
					shakeIntensity = 0;

					//cancel dragging and check for pinch zoom
    				dragging = false;
					float dist = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
					Vector2 touchCenter = (Input.touches[0].position + Input.touches[1].position) / 2f;
					float centerRayDistance;
					Ray groundTouchRay  = theCamera.ScreenPointToRay(touchCenter);
					
					groundPlane.Raycast(groundTouchRay, out centerRayDistance);
					
					// amountToAdd is previous minus current finger distance. Spreading the fingers
					// from 200 px to 240 px gives -40 × factor, a lower height (zoom in), while
					// diff keeps the anchor ground point under the touch centre.
					if(zooming)
					{
						Vector3 diff = mouseDownPos - groundTouchRay.GetPoint(centerRayDistance);
						float amountToAdd = touchDistance - dist;
						addZoom(amountToAdd * GameFeatures.Instance.Camera_ZoomFactorTouch, diff);
					}
					else
					{
						// First pinch frame: clears coasting, records the anchor and reports the
						// state change; zooming starts on the next frame.
						initia = Vector3.zero;
						zooming = true;
						mouseDownPos = groundTouchRay.GetPoint(centerRayDistance);

						UpdateDragOrZoomState();
					}
					touchDistance = dist;
				}
				else 
				{
					// Passing zooming as true on the frame after a pinch ends lets the remaining
					// finger start a drag without a new press.
					processDrag(zooming);
					bool wasZooming=zooming;
					zooming = false;
					if(wasZooming) {
						UpdateDragOrZoomState();
					}
				}
			}
		
		}

		if(shakeIntensity > 0 && ShakeHolder)
		{
			Vector3 tr = ShakeHolder.transform.localPosition;
			// Only x and z are jittered, each within plus or minus the current intensity; y is
			// kept.
			tr.x = UnityEngine.Random.Range(-shakeIntensity, shakeIntensity);
			tr.z = UnityEngine.Random.Range(-shakeIntensity, shakeIntensity);
			ShakeHolder.transform.localPosition = tr;

			shakeIntensity -= shakeDecay * Time.deltaTime;
		}

		if(!isInBattle)
		{
			UpdateSoundListener();
		}
	}

	void LateUpdate()
	{
		// A running special camera fully owns the camera, so smoothing, tilt and bounds are all
		// skipped. Otherwise the steps run in order: height, position, tilt, then the bound clamp
		// last so it corrects the frame's final pose.
		if(activeSpecialCamera != null && activeSpecialCamera.IsRunning())
		{
			activeSpecialCamera.Update(theCamera);
		}
		else
		{
			if(smoothHeight > 0)
			{
				SetCameraHeight(Mathf.SmoothDamp(CameraHeight, smoothHeight, ref heightVel, GameFeatures.Instance.Hud_CameraZoomSmoothTime));
			}

			if(!IsPanning())
			{
				// A squared distance of 0.01 is a 0.1-unit dead zone, so tiny residual offsets are
				// not eased.
				if((smoothPos - theCamera.transform.position).sqrMagnitude > 0.01f)
				{
					theCamera.transform.position = Vector3.SmoothDamp(theCamera.transform.position, smoothPos, ref posVel, GameFeatures.Instance.Hud_CameraPosSmoothTime);
				}
			}
			else
			{
				// While a tween moves the transform, the target follows it so the smoother does
				// not pull back when the tween ends.
				smoothPos = theCamera.transform.position;
			}

			if (UseHudAngles)
            {
                RotateCameraByHeight(CameraHeight);
            }

			UpdateBound();
		}
	}

    private void RotateCameraByHeight(float height)
    {
        Vector3 angles = theCamera.transform.eulerAngles;
        // Pitch is linear in height. With minZoom 2 and maxZoom 24, a height of 13 gives percent
        // 0.5, halfway between the HUD angles. Clamp01 holds heights outside the range at the end
        // angles. Yaw and roll are kept.
        float percent = Mathf.Clamp01((height - minZoom) / (maxZoom - minZoom));
        float angle = Mathf.Lerp(GameFeatures.Instance.Hud_CameraAngleMin, GameFeatures.Instance.Hud_CameraAngleMax, percent);
        angles.Set(angle, angles.y, angles.z);
        theCamera.transform.eulerAngles = angles;
    }

    void UpdateSoundListener()
	{
		GameObject listener = Sound.SoundListener;
		// Nothing is moved when there is no listener object.
		if(listener)
		{
			Ray r = theCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f));
			float dist;
			groundPlane.Raycast(r, out dist);
			// backup the hit by the height of the camera above the ground
			dist -= CameraHeight;
			listener.transform.position = r.GetPoint(dist);
		}
	}

	/// <summary>
	/// Kills the tween animations. Didn't want to have to add a bunch of calls wherever the camera was interrupted by a player. So I made it this            
	/// </summary>
	public void KillTweenAnimations()
	{
		// A special camera is cancelled only if it allows touch to cancel it. The next two kills
		// end pan tweens on the transform and height tweens on this component.
		if(activeSpecialCamera != null && activeSpecialCamera.CancelledByTouch())
		{
			activeSpecialCamera.CancelCamera(theCamera, true);
		}

		HOTween.Kill(theCamera.transform);
		HOTween.Kill(this);
	}

	public void StopZooming()
	{
		// Kills only tweens on this component, such as AnimateCameraHeight; a pan tween on the
		// transform keeps running.
		HOTween.Kill(this);
	}

	void processDrag(bool waszooming)
	{
		// A drag step runs only while button 0 is held with at most one touch. Every other frame
		// takes the release path.
		if (Input.GetMouseButton(0) && Input.touchCount <= 1)
		{
			float dist;
			Ray groundTouchRay = theCamera.ScreenPointToRay(Input.mousePosition);
			Vector3 mousePos = Input.mousePosition;
			if (dragging)
			{
				shakeIntensity = 0;
				groundPlane.Raycast(groundTouchRay, out dist);

				if (!startedDragging)
				{
					Vector3 screenDeltaPos = mousePos - mouseDownScreenPos;
					if (screenDeltaPos.magnitude > dragStartedStatePixelThreshold)
					{
						KillTweenAnimations();
						startedDragging = true;
					}

				}
				// diff is anchor minus current ground hit; adding it to the camera position brings
				// the anchor back under the pointer. initia averages half the old delta with half
				// the new one.
				if ((mousePos - lastDragMousePosition).magnitude > 0.1f)
				{
					lastDragMousePosition = mousePos;

					Vector3 diff = mouseDownPos - groundTouchRay.GetPoint(dist);

					initia = initia * 0.5f + diff * 0.5f;
					
					smoothPos = theCamera.transform.position + diff * inverseAttrition;
				}
				else
				{
					// Holding still clears the coasting, so releasing after a pause does not throw
					// the view.
					initia = Vector3.zero;
				}
			}
			else if (Input.GetMouseButtonDown(0) || waszooming)
			{
				// A drag starts on a press, or right after a pinch. IsDraggable rejects presses
				// that land on UI.
				if (IsDraggable)
				{
					shakeIntensity = 0;

					initia = Vector3.zero;

					startedDragging = false;
					dragging = true;
					groundPlane.Raycast(groundTouchRay, out dist);
					mouseDownScreenPos = mousePos;
					lastDragMousePosition = mousePos;

					mouseDownPos = groundTouchRay.GetPoint(dist);

					UpdateDragOrZoomState();
				}
			}
		}
		else 
		{
			// This runs on every frame the button is not held, so the coasting decay below and a
			// false state callback happen each idle frame.
			StopDragging();
		}
	}

	public void StopDragging()
	{
		startedDragging = false;
		dragging = false;

		//dull the previous initia on a manner similar to friction
		initia *= initiaMultiplier;

		// Since this runs each idle frame, coasting decays geometrically. With initiaMultiplier
		// 0.8, an initia of 1 shrinks to 0.8, then 0.64 and so on, dropping under 0.01 after 21
		// frames.
		if (initia.magnitude > initiaCutOff)
		{
			smoothPos = theCamera.transform.position + initia;
		}

		UpdateDragOrZoomState();
	}

    private Action<bool> cde;

    /// <summary>
    /// Reports dragging || zooming, which turns true on press before the pixel threshold.
    /// IsDraggingOrZooming waits for that threshold.
    /// </summary>
    private void UpdateDragOrZoomState()
    {
        if (cde != null)
        {
            cde(dragging || zooming);
        }
    }

    public event Action<bool> OnDragOrZoomChange
    {
        add { cde += value; }
        remove { cde -= value; }
    }

    public bool IsDraggingOrZooming
	{
		get
		{
			return (dragging && startedDragging) || zooming;
		}
	}

	public bool HasInitia
	{
		get
		{
			return initia.magnitude > initiaCutOff;
		}
	}

	private bool IsDraggable
	{
		get
		{
			// A custom handler, when set, replaces the UI-block check, but Draggable must still be
			// true.
			return Draggable && (IsDraggableHandle != null ? IsDraggableHandle() : !RootUI.IsTouchBlockedByUI(true));
		}
	}

	/// <summary>
	/// Sets only targets for LateUpdate. With height 10, amountToAdd +20 and maxZoom 24,
	/// smoothHeight becomes 24. minZoom must stay above 0, because LateUpdate eases only when
	/// smoothHeight &gt; 0.
	/// </summary>
	public void addZoom(float amountToAdd, Vector3 positionOffset)
	{
		float currentZoom = CameraHeight;
		currentZoom += amountToAdd;
		currentZoom = Mathf.Clamp(currentZoom, minZoom, maxZoom);
		smoothHeight = currentZoom;
		smoothPos = theCamera.transform.position + positionOffset;
	}

	void OnDrawGizmos()
	{
		// Outside play mode the current camera matrix stands in, since originalMatrix is only
		// captured in Awake.
		Gizmos.matrix = Application.isPlaying ? originalMatrix : GetComponent<Camera>().cameraToWorldMatrix;
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(hardBounds.center, hardBounds.size);
	}

	/// <summary>
	/// Vertical runs first. Each check builds its own CameraCorners, so the horizontal check sees
	/// the vertical correction.
	/// </summary>
	public void UpdateBound()
	{
		UpdateVerticalBound();
		UpdateHorizontalBound();
	}
	
	public void DoNothing()
	{
	}

	/// <summary>
	/// The new box is still read in the originalMatrix frame.
	/// </summary>
	public void SetHardBounds(Bounds b)
	{
		hardBounds = b;
	}

	/// <summary>
	/// Shifts along the camera's own x axis. If the right view edge is past the bound, the camera
	/// moves left. The left check adds that pending shift, so the left edge wins when the view is
	/// wider than the bounds. For example, right overflow -3 plus a left margin of 1 gives a left
	/// factor of -2 and a net shift of -1.
	/// </summary>
	private void UpdateHorizontalBound()
	{
		var corners = new CameraCorners(GetComponent<Camera>(), originalMatrix, hardBounds);

		float horizontalCorrectionAmount = 0f;

		var rightInsideFactor = corners.topRightBoundScreen.x - corners.topRightFrustumScreen.x;
		if (rightInsideFactor < 0f)
		{
			horizontalCorrectionAmount += rightInsideFactor;
		}

		var leftInsideFactor = horizontalCorrectionAmount + corners.bottomLeftFrustumScreen.x - corners.bottomLeftBoundScreen.x;
		if (leftInsideFactor < 0f)
		{
			horizontalCorrectionAmount -= leftInsideFactor;
		}

		if (horizontalCorrectionAmount != 0f)
		{
			theCamera.transform.Translate(horizontalCorrectionAmount, 0, 0, Space.Self);
			smoothPos = theCamera.transform.position;
		}
	}

	/// <summary>
	/// The top corner check runs first and the bottom check overwrites it, so the bottom wins when
	/// both fail. Moving the camera along flat forward by minus the corner-to-plane distance puts
	/// that frustum plane through the bound corner.
	/// </summary>
	private void UpdateVerticalBound()
	{
		CameraCorners corners = new CameraCorners(GetComponent<Camera>(), originalMatrix, hardBounds);

        Vector3 flatForward = GetFlatForward();
		float verticalCorrectionAmount = 0f;

        // If the top right corner is outside the bounds, pull the camera back
		float topRightScreenY = corners.topRightBoundScreen.y - corners.topRightFrustumScreen.y;
		if (topRightScreenY < 0)
		{
            var distance = DistanceFromCameraPlane(EPlane.Top, corners.topRightBoundWorld );
            verticalCorrectionAmount = -distance;
		}

		var bottomLeftScreenY = corners.bottomLeftFrustumScreen.y - corners.bottomLeftBoundScreen.y;
        if (bottomLeftScreenY < 0)
        {
            var distance = DistanceFromCameraPlane(EPlane.Bottom, corners.bottomLeftBoundWorld);
            verticalCorrectionAmount = -distance;
        }


		if (verticalCorrectionAmount != 0f)
		{
			theCamera.transform.Translate(flatForward * verticalCorrectionAmount, Space.World);			
			smoothPos = theCamera.transform.position;
        }
	}

    private Vector3 GetFlatForward()
    {
		// Drops the vertical part of the view direction. A camera looking straight down gives a
		// zero vector, so moves along it do nothing.
		Vector3 flatForward = theCamera.transform.forward;
		flatForward.y = 0f;
		flatForward.Normalize();
        return flatForward;
    }

    private float DistanceFromCameraPlane(EPlane plane, Vector3 worldPoint)
    {
        var cameraFlatForward = GetFlatForward();

        // EPlane values index the array in Unity's order: left, right, bottom, top, near, far.
        Plane p = GeometryUtility.CalculateFrustumPlanes(theCamera)[(int)plane];

        Ray ray = new Ray(worldPoint, cameraFlatForward);
        float distance;
        p.Raycast(ray, out distance);

        return distance;
    }

    public bool IsPanning()
    {
        // True while any HOTween tween targets the transform, which covers pans started by
        // PanToPosition.
        return HOTween.IsTweening(theCamera.transform);
    }

	public void SoftPanToPositionWithScreenOffset(Vector2 worldPos, Vector2 screenOffset, float overSeconds=-1, TweenParms tweenParams = null)
	{
		softPanning=true;
		
		// worldPos x and y are ground x and z. Shifting the target by the ground gap between the
		// screen centre and centre + screenOffset makes the target land at that offset instead of
		// the centre; an offset of (0,100) leaves it about 100 px above centre.
		Vector2 center = new Vector2(UnityEngine.Screen.width * 0.5f, UnityEngine.Screen.height * 0.5f);
		Vector3 pos1 = TileViewUtils.GetGroundPointFromScreen(theCamera, center, 0);
		Vector3 pos2 = TileViewUtils.GetGroundPointFromScreen(theCamera, center + screenOffset, 0);

		Vector3 change = pos1 - pos2;
		
		PanToPosition(worldPos.x + change.x, worldPos.y + change.y, overSeconds, -1, tweenParams);
	}

	public void SoftPanToPosition(float targetX, float targetY, float overSeconds=-1, TweenParms tweenParams = null)
	{
		softPanning=true;
		PanToPosition(targetX,targetY,overSeconds,-1, tweenParams);
	}
	
	public void HardPanToPosition(float targetX, float targetY, float overSeconds=-1, TweenParms tweenParams = null)
	{
		softPanning=false;
		PanToPosition(targetX,targetY,overSeconds,-1, tweenParams);
	}

	/// <summary>
	/// targetX and targetY are ground x and z unless IsPlaneHorizontal is false. The height branch
	/// briefly applies the pitch for the new height to read forward, restores the angles, then
	/// backs off from the target by that height. The horizontal branch shifts the camera by the gap
	/// between the target and the current ground centre, keeping height and angle.
	/// </summary>
	public void PanToPosition(float targetX,float targetY,float overSeconds=-1, float cameraHeight = -1, TweenParms tweenParams = null)
	{
		if(theCamera == null)
		{
			return;
		}
		Vector3 v;
		
		// The default of -1 means keep the current height; 0 would count as a new height.
		float camHeight = cameraHeight > -1 ? cameraHeight : CameraHeight;

		if(camHeight != CameraHeight)
		{
			Vector3 currentAngles = theCamera.transform.eulerAngles;
			RotateCameraByHeight(camHeight);
			Vector3 forward = theCamera.transform.forward;
			theCamera.transform.eulerAngles = currentAngles;

			v = new Vector3(targetX, 0, targetY);
			v -= camHeight * forward;
		}
        else if (IsPlaneHorizontal)
        {
            Vector3 camCenter = GetCameraCenterInGround();
            var camcenterToTargetPoint = new Vector3(targetX, 0, targetY) - camCenter;
            v = theCamera.transform.position + camcenterToTargetPoint;
        }
        else
		{
			v = new Vector3(targetX,targetY,theCamera.transform.position.z);
		}
		
		HOTween.Kill(theCamera.transform);

		float useTime = overSeconds > 0 ? overSeconds : CameraTweenTime;
		
		// A caller's TweenParms is reused and has the position property added to it.
		if (tweenParams == null)
		{			
			tweenParams = new TweenParms();
			tweenParams.Ease(CameraTweenEaseType);
		}
		
		tweenParams.Prop("position", v);
		
		// overSeconds 0 snaps at once, while a negative value tweens over CameraTweenTime.
		// smoothPos takes the destination either way so LateUpdate does not pull the camera back.
		if (overSeconds != 0)
		{
			HOTween.To(theCamera.transform, useTime, tweenParams);
			smoothPos = v;
		}
		else
		{
			theCamera.transform.position = v;
			smoothPos = v;
		}
		
		// The height tween uses the same duration as the pan so both finish together.
		if(camHeight != CameraHeight)
		{
			HOTween.Kill(this);
			AnimateCameraHeight(camHeight, useTime);
		}
	}

    public Vector3 GetCameraCenterInGround()
    {
        float dist;
        Ray centerRay = theCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f));
        groundPlane.Raycast(centerRay, out dist);
        return centerRay.GetPoint(dist);
    }

	public Vector3 GetGroundPositionFromViewport(Vector3 viewport)
	{
		float dist;
		// viewport runs 0..1 across the screen; (0.5, 0.5) gives the same point as
		// GetCameraCenterInGround.
		Ray centerRay = theCamera.ViewportPointToRay(viewport);
		groundPlane.Raycast(centerRay, out dist);
		return centerRay.GetPoint(dist);
	}
	
	public void Shake(float intensity, float time)
	{
		shakeIntensity = intensity;
		
		// The decay is linear. Shake(0.5, 2) gives 0.25 per second and ends after 2 s, while a
		// time of 0 gives infinite decay and a single jitter frame.
		shakeDecay = intensity / time;
	}

	public TweenParms AnimateCameraHeight(float height, float time, TweenParms tweenParams = null)
	{
		
		// Killing this component's tweens first keeps two height tweens from fighting over the
		// setter.
		HOTween.Kill(this);
		
		if(tweenParams == null)
		{
			tweenParams = new TweenParms();
			tweenParams.Ease(CameraTweenEaseType);
		}

		tweenParams.Prop("CameraHeight", height);
		
		// Tweens the CameraHeight property, whose setter cancels smoothing and moves smoothPos
		// each step. The params are returned so callers can chain.
		HOTween.To(this, time,  tweenParams);
		
		return tweenParams;
	}

	public void AnimateFromZoomPercent(float startingFovPercent, float time)
	{
		float startingHeight = CameraHeight;
		// Jumps to a fraction of the zoom range, then tweens back. With range 2..24 and 0.5 the
		// camera starts at 13 and returns to its old height.
		CameraHeight = Mathf.Lerp(minZoom, maxZoom, startingFovPercent);
		AnimateCameraHeight(startingHeight, time);
	}
	
	public Vector2 GetCurrentPan()
	{
        var groundPos= GetCameraCenterInGround();
		// Returns ground (x, z) in the same form PanToPosition takes.
		return new Vector2(groundPos.x,groundPos.z);
	}
	
	/// <summary>
	/// Returns whether or not a world position is on screen.
	/// </summary>
	/// <param name="position">the position to check against</param>
	/// <param name="xBoundary">Fraction of screen width to keep clear at the left and right edges</param>
	/// <param name="yBoundary">Fraction of screen height to keep clear at the top and bottom edges</param>
	/// <returns></returns>
	public bool IsWorldPositionOnScreen(Vector3 position, float xBoundary, float yBoundary)
	{
		// position.y is used as ground z. With xBoundary 0.1 on a 1000 px wide screen, the point
		// counts only when 100 < x < 900.
		Vector3 screenPos = theCamera.WorldToScreenPoint(new Vector3(position.x, 0, position.y));
		float xOffset = UnityEngine.Screen.width * xBoundary;
		float yOffset = UnityEngine.Screen.height * yBoundary;
		bool onScreen = (screenPos.x > xOffset && screenPos.x < UnityEngine.Screen.width - xOffset && screenPos.y > yOffset && screenPos.y < UnityEngine.Screen.height - yOffset);
		return onScreen;
	}
	
	/// <summary>
	/// At most one special camera is held; LateUpdate hands the camera to it while it runs.
	/// </summary>
	private SpecialCamera activeSpecialCamera;
	private float originalShadowDistance;
    public bool UseHudAngles = true;
    private bool isInBattle;

	private Vector3 smoothPos;
	/// <summary>
	/// heightVel and posVel carry SmoothDamp velocity between frames.
	/// </summary>
	private float heightVel;
	private Vector3 posVel;
	private Vector3 moveVel;

	public void StopFollowingEntityForTechnique(TileEntity entity)
	{
		if(activeSpecialCamera != null && activeSpecialCamera.IsRunning())
		{
			activeSpecialCamera.StopFollowingEntity(entity, theCamera, false);
		}
	}

	public void StartFollowingEntityForTechnique(TileEntity entity)
	{
		if(GameFeatures.Instance.TechniqueCam_Enabled)
		{
			// Any running special camera is cancelled and replaced.
			if(activeSpecialCamera != null && activeSpecialCamera.IsRunning())
			{
				activeSpecialCamera.CancelCamera(theCamera, true);
			}

			TechniqueCamera specCam = new TechniqueCamera();
            specCam.StartFollowingEntity(entity, theCamera, GetCameraCenterInGround());
			activeSpecialCamera = specCam ;
		}
	}
	
	/// Used when doing large movements to make camera auto scroll as far as possible.
	public void ConsiderScrolling(Vector3 position)
	{
		// A point within Hud_ScrollBound of an edge moves the camera in proportion to how deep it
		// is. On a 1000 px screen with bound 0.1, a point at x = 40 gives percent 0.06, moving
		// 0.06 × Hud_ScrollRate left. Horizontal moves use camera-local x and vertical moves use
		// flat forward, then bounds are reapplied.
		Vector3 pos = theCamera.WorldToScreenPoint(position);
		float xOffsetNeeded = UnityEngine.Screen.width * GameFeatures.Instance.Hud_ScrollBound;
		float yOffsetNeeded = UnityEngine.Screen.height * GameFeatures.Instance.Hud_ScrollBound;
		
		if(pos.x < xOffsetNeeded)
		{
			//scroll left
			float percent = (xOffsetNeeded - pos.x) / UnityEngine.Screen.width;
			
			theCamera.transform.Translate(-percent * GameFeatures.Instance.Hud_ScrollRate, 0, 0);
		}
		else if(pos.x > UnityEngine.Screen.width - xOffsetNeeded)
		{
			//scroll right
			float percent = (pos.x - (UnityEngine.Screen.width - xOffsetNeeded)) / UnityEngine.Screen.width;
			theCamera.transform.Translate(percent * GameFeatures.Instance.Hud_ScrollRate, 0, 0);
		}
		
		if(pos.y < yOffsetNeeded)
		{
			//scroll down (screen down, not world down(+Z))
			float percent = (yOffsetNeeded - pos.y) / UnityEngine.Screen.height;
            theCamera.transform.Translate(GetFlatForward() * -percent * GameFeatures.Instance.Hud_ScrollRate, Space.World);
		}
		else if(pos.y > UnityEngine.Screen.height - yOffsetNeeded)
		{
			//scroll up (screen up, not world up(+Z))
			float percent = (pos.y - (UnityEngine.Screen.height - yOffsetNeeded)) / UnityEngine.Screen.height;
            theCamera.transform.Translate(GetFlatForward() * percent * GameFeatures.Instance.Hud_ScrollRate, Space.World);
		}
		
		UpdateBound();
	}
	
	public void StartFollowingEntityForTroopDefence(TileEntity entity)
	{
		// Starts only when no special camera is running and never replaces one.
		if(!(activeSpecialCamera != null && activeSpecialCamera.IsRunning()))
		{
			if(GameFeatures.Instance.FightCam_Enabled)
			{
				activeSpecialCamera = new FighterCamera();
				activeSpecialCamera.StartFollowingEntity(entity, theCamera, GetCameraCenterInGround());
			}
		}
	}
	
	public void EditModeStarted(TileEntity entity)
	{
		if(GameFeatures.Instance.Camera_EditCamEnabled)
		{
			if(activeSpecialCamera == null || !activeSpecialCamera.IsRunning())
			{
				bool shouldFollow = true;
				// With no entity, the castle is framed without following it.
				if(entity == null)
				{
					entity = WorldView.Current.World.Entities.FindCastle();
					shouldFollow = false;
				}
				EditCamera edit = new EditCamera();
				edit.SetShouldFollow(shouldFollow);
				activeSpecialCamera = edit;
				activeSpecialCamera.StartFollowingEntity(entity, theCamera, GetCameraCenterInGround());
			}
		}
	}
	
	public void EditModeEnded()
	{
		if(activeSpecialCamera != null)
		{
			// Cancels whatever special camera is held, whether or not it is an edit camera.
			activeSpecialCamera.CancelCamera(theCamera, false);
		}
	}

	public void PanFromPositionToCurrent(float x, float y, float time)
	{
		// Snaps to the given point with no tween, then tweens back to the centre it started from,
		// so the camera ends where it was before.
		var centerPoint=GetCameraCenterInGround();
		
		PanToPosition(x, y, 0);
		
		PanToPosition(centerPoint.x, centerPoint.z, time);
	}
	
	public void StartFollowingEntityForCanvasZoom(TileEntity selectedEntity)
	{
		// A non-null entity starts a close-up when idle. Null ends only a running
		// CanvasCloseUpCamera.
		if(GameFeatures.Instance.Canvas_TappableTroops)
		{
			if(selectedEntity != null)
			{
				//activate the camera
				if(!(activeSpecialCamera != null && activeSpecialCamera.IsRunning()))
				{
					activeSpecialCamera = new CanvasCloseUpCamera();
					activeSpecialCamera.StartFollowingEntity(selectedEntity, theCamera, GetCameraCenterInGround());
				}
			}
			else
			{
				//should end closeup of canvas
				if(activeSpecialCamera != null && activeSpecialCamera.IsRunning())
				{
					if(activeSpecialCamera is CanvasCloseUpCamera)
					{
						activeSpecialCamera.CancelCamera(theCamera, true);
					}
				}
			}
		}
	}

    private void OnPreCull()
    {
        // Example: height 24 with multiplier 1 gives 24, raised to the 65 floor. OnPostRender
        // restores the value so other cameras use the project setting.
        QualitySettings.shadowDistance = shadowDistanceMultiplier * CameraHeight;
        QualitySettings.shadowDistance = Mathf.Max(QualitySettings.shadowDistance, shadowMinDistanceAndroid);
    }

    private void OnPostRender()
    {
        QualitySettings.shadowDistance = originalShadowDistance;
    }

    public GetPanBarrierHandler GetPanBarrierHandler;

    /// <summary>
    /// When set, decides drag permission in place of the UI-block check.
    /// </summary>
    public IsoCameraDraggable IsDraggableHandle;

    /// <summary>
    /// Values match indices into GeometryUtility.CalculateFrustumPlanes.
    /// </summary>
    private enum EPlane { Bottom = 2, Top = 3,}

}

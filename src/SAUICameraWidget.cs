using UnityEngine;

/// <summary>
/// Shows a 3D object inside the UI through the widget's own camera. Setup places the object on
/// the widget's stage. In texture render mode the camera draws into a texture that the widget's
/// UITexture shows, once after each Setup or every frame with ContinuousRenderToTextureOverride;
/// otherwise the camera draws straight to the screen. TextureOverScale sizes that texture
/// against the widget, for sharper models on screens larger than the UI.
/// </summary>
public class SAUICameraWidget : MonoBehaviour
{
	public static float TextureOverScale = 1f;

	public Camera ViewCamera;
	public Transform Stage;
	public UITexture TextureTarget;

	public bool ContinuousRenderToTextureOverride;

	bool textureRenderMode;
	bool renderPending;
	GameObject content;
	RenderTexture renderTexture;

	/// <summary>
	/// The object set up last.
	/// </summary>
	public GameObject Content
	{
		get { return content; }
	}

	public bool TextureRenderMode
	{
		get { return textureRenderMode; }
		set
		{
			textureRenderMode = value;
			ApplyRenderMode();
		}
	}

	/// <summary>
	/// Puts obj on the stage at scale, on the stage's layer so the widget's camera sees it,
	/// replacing the object set up before.
	/// </summary>
	public void Setup(GameObject obj, float scale)
	{
		if (content != null && content != obj) {
			Destroy(content);
		}
		content = obj;
		if (obj != null) {
			Transform stage = GetStage();
			Transform t = obj.transform;
			t.parent = stage;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = new Vector3(scale, scale, scale);
			foreach (Transform child in obj.GetComponentsInChildren<Transform>(true)) {
				child.gameObject.layer = stage.gameObject.layer;
			}
		}
		renderPending = true;
	}

	/// <summary>
	/// Draws the widget's view once into target, leaving the widget's own output as it was.
	/// </summary>
	public void SnapshotToRenderTexture(RenderTexture target)
	{
		Camera view = GetCamera();
		if (view == null) {
			return;
		}
		RenderTexture previous = view.targetTexture;
		view.targetTexture = target;
		view.Render();
		view.targetTexture = previous;
	}

	void LateUpdate()
	{
		if (textureRenderMode && (renderPending || ContinuousRenderToTextureOverride)) {
			Camera view = GetCamera();
			if (view != null) {
				view.Render();
			}
			renderPending = false;
		}
	}

	void OnDestroy()
	{
		ReleaseTexture();
	}

	void ApplyRenderMode()
	{
		Camera view = GetCamera();
		UITexture target = GetTextureTarget();
		if (textureRenderMode) {
			if (renderTexture == null) {
				int width = target != null ? target.width : Screen.width;
				int height = target != null ? target.height : Screen.height;
				renderTexture = RenderTexture.GetTemporary(Mathf.Max(1, Mathf.RoundToInt(width * TextureOverScale)), Mathf.Max(1, Mathf.RoundToInt(height * TextureOverScale)), 16);
			}
			if (view != null) {
				// Drawn on demand in LateUpdate rather than by the camera each frame.
				view.targetTexture = renderTexture;
				view.enabled = false;
			}
			if (target != null) {
				target.mainTexture = renderTexture;
				target.enabled = true;
			}
			renderPending = true;
		} else {
			if (view != null) {
				view.targetTexture = null;
				view.enabled = true;
			}
			if (target != null) {
				target.mainTexture = null;
				target.enabled = false;
			}
			ReleaseTexture();
		}
	}

	void ReleaseTexture()
	{
		if (renderTexture != null) {
			RenderTexture.ReleaseTemporary(renderTexture);
			renderTexture = null;
		}
	}

	Transform GetStage()
	{
		return Stage != null ? Stage : transform;
	}

	Camera GetCamera()
	{
		if (ViewCamera == null) {
			ViewCamera = GetComponentInChildren<Camera>(true);
		}
		return ViewCamera;
	}

	UITexture GetTextureTarget()
	{
		if (TextureTarget == null) {
			TextureTarget = GetComponentInChildren<UITexture>(true);
		}
		return TextureTarget;
	}
}

using UnityEngine;

/// <summary>
/// Shows a 3D object inside the 2D interface: the object is put in front of the widget's own
/// camera, and with TextureRenderMode the camera draws into a texture that the widget's UITexture
/// shows. The texture is made TextureOverScale times the widget's size, so sharp screens get
/// sharp portraits. It is drawn when set up, and then every frame only when continuous.
/// </summary>
public class SAUICameraWidget : MonoBehaviour
{
	/// <summary>
	/// Texture size over widget size; WolfDevice raises it on devices with screens well over the
	/// UI's height.
	/// </summary>
	public static float TextureOverScale = 1f;

	public bool TextureRenderMode;
	public bool ContinuousRenderToTextureOverride;

	[SerializeField] Camera widgetCamera;
	[SerializeField] Transform targetRoot;
	[SerializeField] UITexture output;

	GameObject target;
	RenderTexture texture;

	/// <summary>
	/// Puts the object in front of the camera at the given scale and draws it.
	/// </summary>
	public void Setup(GameObject newTarget, float scale)
	{
		EnsureParts();
		if (target != null && target != newTarget) {
			Destroy(target);
		}
		target = newTarget;
		if (target != null) {
			target.transform.parent = targetRoot;
			target.transform.localPosition = Vector3.zero;
			target.transform.localScale = Vector3.one * scale;
		}
		if (TextureRenderMode) {
			EnsureTexture();
			widgetCamera.Render();
		}
	}

	/// <summary>
	/// Draws the current view once into the given texture, so it can be shown without the camera.
	/// </summary>
	public void SnapshotToRenderTexture(RenderTexture snapshot)
	{
		EnsureParts();
		var previous = widgetCamera.targetTexture;
		widgetCamera.targetTexture = snapshot;
		widgetCamera.Render();
		widgetCamera.targetTexture = previous;
	}

	void LateUpdate()
	{
		if (TextureRenderMode && ContinuousRenderToTextureOverride && widgetCamera != null) {
			widgetCamera.Render();
		}
	}

	void EnsureParts()
	{
		if (widgetCamera == null) {
			widgetCamera = GetComponentInChildren<Camera>();
			if (widgetCamera == null) {
				var cameraObject = new GameObject("WidgetCamera");
				cameraObject.transform.parent = transform;
				widgetCamera = cameraObject.AddComponent<Camera>();
			}
		}
		if (targetRoot == null) {
			var root = new GameObject("Target");
			root.transform.parent = widgetCamera.transform;
			root.transform.localPosition = new Vector3(0f, 0f, 5f);
			targetRoot = root.transform;
		}
		if (output == null) {
			output = GetComponentInChildren<UITexture>();
		}
	}

	void EnsureTexture()
	{
		int width = Mathf.Max(1, Mathf.RoundToInt((output != null ? output.width : 256) * TextureOverScale));
		int height = Mathf.Max(1, Mathf.RoundToInt((output != null ? output.height : 256) * TextureOverScale));
		if (texture == null || texture.width != width || texture.height != height) {
			if (texture != null) {
				texture.Release();
			}
			texture = new RenderTexture(width, height, 16);
		}
		widgetCamera.targetTexture = texture;
		if (output != null) {
			output.mainTexture = texture;
		}
	}

	void OnDestroy()
	{
		if (texture != null) {
			texture.Release();
			texture = null;
		}
	}
}

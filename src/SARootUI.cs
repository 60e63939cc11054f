using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The root of the 2D interface: the UI camera, the dimmed background behind dialogs and the
/// stack of open dialogs. Prefabs added here become children of the root. A new dialog goes on
/// top of the stack and draws above the others; when the top one closes, the one below is told it
/// is on top again.
/// </summary>
public class SARootUI : MonoBehaviour
{
	/// <summary>
	/// Panel depth between two dialogs, leaving room for the panels inside a dialog.
	/// </summary>
	const int DIALOG_DEPTH_STEP = 10;
	const int DIALOG_BASE_DEPTH = 100;

	/// <summary>
	/// Height of the UI in UI units; the width follows the screen's aspect.
	/// </summary>
	public int ManualHeight = 1080;

	/// <summary>
	/// Seconds a dialog takes to fade in.
	/// </summary>
	public float DialogFadeIn = 0.2f;

	public event Action FirstDialogOpened;
	public event Action LastDialogClosed;

	protected static SARootUI instance;

	public static SARootUI Instance
	{
		get { return instance; }
	}

	public static bool HasInstance()
	{
		return instance != null;
	}

	readonly List<SABaseDialog> dialogs = new List<SABaseDialog>();

	UICamera uiCamera;
	UISprite background;
	bool backgroundAllowed = true;
	float backgroundAlpha = 0.6f;

	protected virtual void Awake()
	{
		instance = this;
		BuildRoot();
	}

	/// <summary>
	/// The camera that draws the interface and the dimmed background behind the dialogs.
	/// </summary>
	void BuildRoot()
	{
		if (GetComponent<UIPanel>() == null) {
			gameObject.AddComponent<UIPanel>();
		}

		uiCamera = GetComponentInChildren<UICamera>();
		if (uiCamera == null) {
			var cameraObject = new GameObject("UICamera");
			cameraObject.transform.parent = transform;
			cameraObject.AddComponent<Camera>();
			uiCamera = cameraObject.AddComponent<UICamera>();
		}

		var backgroundObject = new GameObject("DialogBackground");
		backgroundObject.transform.parent = transform;
		background = backgroundObject.AddComponent<UISprite>();
		background.color = new Color(0f, 0f, 0f, 1f);
		background.alpha = backgroundAlpha;
		background.depth = DIALOG_BASE_DEPTH - 1;
		backgroundObject.SetActive(false);
	}

	public UICamera Camera
	{
		get { return uiCamera; }
	}

	public int Height
	{
		get { return ManualHeight; }
	}

	public int Width
	{
		get { return Screen.height > 0 ? Mathf.RoundToInt(ManualHeight * (float)Screen.width / Screen.height) : ManualHeight; }
	}

	/// <summary>
	/// A screen position in pixels as a position in UI units, measured from the middle of the
	/// screen.
	/// </summary>
	public Vector3 ScreenPositionToUIPosition(Vector3 screenPosition)
	{
		float scale = Screen.height > 0 ? (float)Height / Screen.height : 1f;
		return new Vector3((screenPosition.x - Screen.width * 0.5f) * scale, (screenPosition.y - Screen.height * 0.5f) * scale, 0f);
	}

	/// <summary>
	/// Whether the current touch is on the interface rather than on the world behind it. With
	/// includeDialogs, an open dialog counts as covering the whole screen. A collider marked
	/// SAUITouchHitPassThough lets the touch through.
	/// </summary>
	public static bool IsTouchHittingUI(bool includeDialogs)
	{
		if (UICamera.hoveredObject != null && UICamera.hoveredObject.GetComponent<SAUITouchHitPassThough>() == null) {
			return true;
		}
		return includeDialogs && instance != null && instance.HasDialog;
	}

	public bool HasDialog
	{
		get { DropDestroyed(); return dialogs.Count > 0; }
	}

	/// <summary>
	/// A dialog destroyed without telling the stack (one whose own OnDestroy hides
	/// SABaseDialog's) drops out of it.
	/// </summary>
	void DropDestroyed()
	{
		if (dialogs.RemoveAll(d => d == null) > 0) {
			UpdateBackground();
			if (dialogs.Count == 0 && LastDialogClosed != null) {
				LastDialogClosed();
			}
		}
	}

	public bool HasBlockingDialog()
	{
		foreach (var d in dialogs) {
			if (d != null && d.IsBlocking) {
				return true;
			}
		}
		return false;
	}

	public SABaseDialog GetCurrentDialog()
	{
		DropDestroyed();
		return dialogs.Count == 0 ? null : dialogs[dialogs.Count - 1];
	}

	protected IEnumerable<SABaseDialog> Dialogs
	{
		get { return dialogs; }
	}

	/// <summary>
	/// Instantiates a prefab under the root and returns the new object.
	/// </summary>
	public GameObject Add(UnityEngine.Object prefab)
	{
		if (prefab == null) {
			return null;
		}
		var copy = Instantiate(prefab);
		var go = copy as GameObject;
		if (go == null && copy is Component) {
			go = ((Component)copy).gameObject;
		}
		if (go != null) {
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;
		}
		return go;
	}

	/// <summary>
	/// Instantiates a prefab under the root, not as a dialog (HUDs, overlays), and returns its T.
	/// </summary>
	public static T AddPrefab<T>(UnityEngine.Object prefab) where T : Component
	{
		var go = RootUI.Instance.Add(prefab);
		return go == null ? null : go.GetComponent<T>();
	}

	/// <summary>
	/// Opens a dialog from its prefab, on top of the others, and returns its object.
	/// </summary>
	public static GameObject AddDialogPrefab(UnityEngine.Object prefab)
	{
		var root = RootUI.Instance;
		var go = root.Add(prefab);
		if (go != null) {
			var dialog = go.GetComponent<SABaseDialog>();
			if (dialog != null) {
				root.PushDialog(dialog);
			}
		}
		return go;
	}

	public static T AddDialogPrefab<T>(UnityEngine.Object prefab) where T : Component
	{
		var go = AddDialogPrefab(prefab);
		return go == null ? null : go.GetComponent<T>();
	}

	void PushDialog(SABaseDialog dialog)
	{
		bool first = dialogs.Count == 0;
		dialogs.Add(dialog);

		var panel = dialog.GetComponent<UIPanel>();
		if (panel != null) {
			panel.depth = DIALOG_BASE_DEPTH + DIALOG_DEPTH_STEP * dialogs.Count;
		}
		UpdateBackground();

		if (first && FirstDialogOpened != null) {
			FirstDialogOpened();
		}
	}

	/// <summary>
	/// Takes a dialog off the stack; SABaseDialog calls this as it closes.
	/// </summary>
	public void RemoveDialog(SABaseDialog dialog)
	{
		int index = dialogs.IndexOf(dialog);
		if (index < 0) {
			return;
		}
		bool wasTop = index == dialogs.Count - 1;
		dialogs.RemoveAt(index);
		UpdateBackground();

		if (dialogs.Count == 0) {
			if (LastDialogClosed != null) {
				LastDialogClosed();
			}
		} else if (wasTop) {
			var top = GetCurrentDialog();
			if (top != null) {
				top.MovedDialogToTop();
			}
		}
	}

	public void CloseCurrentDialog()
	{
		var top = GetCurrentDialog();
		if (top != null) {
			top.Close();
		}
	}

	public void CloseAllDialogs()
	{
		while (dialogs.Count > 0) {
			var top = dialogs[dialogs.Count - 1];
			if (top == null || top.IsClosed) {
				dialogs.RemoveAt(dialogs.Count - 1);
				continue;
			}
			top.Close();
		}
		UpdateBackground();
	}

	/// <summary>
	/// Closes the dialogs that were hidden (deactivated) under others.
	/// </summary>
	public void DestroyAllInactiveDialogs()
	{
		foreach (var d in dialogs.ToArray()) {
			if (d != null && !d.gameObject.activeSelf) {
				d.Close();
			}
		}
	}

	/// <summary>
	/// A dialog that shows a scene of its own behind it turns the dimmed background off.
	/// </summary>
	public void SetBackgroundVisible(bool visible)
	{
		backgroundAllowed = visible;
		UpdateBackground();
	}

	public float BackgroundAlpha
	{
		get { return backgroundAlpha; }
		set {
			backgroundAlpha = value;
			if (background != null) {
				background.alpha = value;
			}
		}
	}

	void UpdateBackground()
	{
		if (background != null) {
			background.gameObject.SetActive(backgroundAllowed && dialogs.Count > 0);
		}
	}

	protected virtual void OnDestroy()
	{
		if (instance == this) {
			instance = null;
		}
	}
}

using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the views SceneTransitions moves between (the tile world, the maps). A view has its
/// camera, its HUD, and an overlay panel for UI that follows things in the scene; it tells
/// listeners when it is shown or hidden, and plays its arrival and departure.
/// </summary>
public abstract class BaseSceneView : MonoBehaviour
{
	private BaseHudUi hudUi;
	protected UIPanel _overlayUi;

	private IsoCamera camera;

	/// <summary>
	/// The view's camera, found among its children on first use.
	/// </summary>
	public IsoCamera Camera
	{
		get
		{
			if (!camera)
			{
				camera = GetComponentInChildren<IsoCamera>(true);
			}
			return camera;
		}
		protected set { camera = value; }
	}

	/// <summary>
	/// True while the view is enabled and active.
	/// </summary>
	public bool Visible { get; private set; }

	public event Action<bool> OnVisibilityChange;

	/// <summary>
	/// The view's HUD; a new one replaces (and closes) the one before.
	/// </summary>
	public BaseHudUi HudUi
	{
		get { return hudUi; }
		set
		{
			if (hudUi && hudUi != value)
			{
				hudUi.Close();
			}
			hudUi = value;
		}
	}

	/// <summary>
	/// The panel that holds overlay UI for this view; made on first use.
	/// </summary>
	public UIPanel OverlayUi
	{
		get
		{
			if (!_overlayUi)
			{
				GameObject holder = NGUITools.AddChild(RootUI.Instance.gameObject);
				holder.name = name + " OverlayUi";
				_overlayUi = holder.AddComponent<UIPanel>();
			}
			return _overlayUi;
		}
	}

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	protected virtual void OnEnable()
	{
		SetVisible(true);
	}

	protected virtual void OnDisable()
	{
		SetVisible(false);
	}

	protected virtual void OnDestroy()
	{
		if (_overlayUi)
		{
			Destroy(_overlayUi.gameObject);
			_overlayUi = null;
		}
		// The HUD goes with its view. It is destroyed, not closed: a map's HUD closes by leaving
		// the map (AllianceMapUI.Close goes home), which would start another trip.
		if (hudUi)
		{
			Destroy(hudUi.gameObject);
		}
		hudUi = null;
	}

	private void SetVisible(bool visible)
	{
		if (Visible != visible)
		{
			Visible = visible;
			if (OnVisibilityChange != null)
			{
				OnVisibilityChange(visible);
			}
		}
	}

	/// <summary>
	/// Adds an instance of prefab (a GameObject or a component of one) to the overlay panel and
	/// returns its T.
	/// </summary>
	public T AddOverlayUiPrefab<T>(UnityEngine.Object prefab) where T : Component
	{
		GameObject prefabObject = prefab as GameObject;
		if (prefabObject == null && prefab is Component)
		{
			prefabObject = ((Component)prefab).gameObject;
		}
		if (prefabObject == null)
		{
			return null;
		}
		GameObject instance = NGUITools.AddChild(OverlayUi.gameObject, prefabObject);
		return instance.GetComponent<T>();
	}

	public abstract IEnumerator OnViewArrival(SceneFlightPlan flightPlan);

	public abstract IEnumerator OnViewDeparture(SceneFlightPlan flightPlan);
}

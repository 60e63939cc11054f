using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the map scenes (the alliance's kingdom, the war map). The map being shown is
/// CurrentMap; its nodes are BaseMapNodeViews, one of which may be selected. A click on the map
/// itself, not on a node, clears the selection.
/// </summary>
public abstract class MapView : BaseSceneView
{
	/// <summary>
	/// The map shown now, from its Awake to its OnDestroy; null while no map is shown.
	/// </summary>
	public static MapView CurrentMap { get; private set; }

	/// <summary>
	/// Holds one child per place where the map puts a node view.
	/// </summary>
	[SerializeField]
	protected Transform spawnPositions;

	/// <summary>
	/// The node views that CreateNodeView makes, one per kind.
	/// </summary>
	[SerializeField]
	protected BaseMapNodeView[] nodeViewPrefabs = new BaseMapNodeView[0];

	/// <summary>
	/// The map's HUD, added over the interface when the map starts.
	/// </summary>
	[SerializeField]
	protected BaseHudUi hudUiPrefab;

	private BaseMapNodeView selection;

	/// <summary>
	/// Raised with the newly selected node, or null when the selection is cleared.
	/// </summary>
	public event Action<BaseMapNodeView> SelectionChanged;

	public BaseMapNodeView Selection
	{
		get { return selection; }
		set { SetSelection(value); }
	}

	/// <summary>
	/// Selects the node: the old one loses focus, the new one gains it.
	/// </summary>
	public virtual void SetSelection(BaseMapNodeView value)
	{
		if (selection == value) {
			return;
		}
		if (selection) {
			selection.LostFocus();
		}
		selection = value;
		if (selection) {
			selection.GainedFocus();
		}
		if (SelectionChanged != null) {
			SelectionChanged(selection);
		}
	}

	protected override void Awake()
	{
		CurrentMap = this;
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		if (hudUiPrefab && !HudUi && RootUI.Exists) {
			HudUi = RootUI.AddPrefab<BaseHudUi>(hudUiPrefab);
		}
	}

	protected override void OnDestroy()
	{
		if (CurrentMap == this) {
			CurrentMap = null;
		}
		base.OnDestroy();
	}

	/// <summary>
	/// Run on the map's prefab before the map is made, to load what the map needs; the scene
	/// change waits for it.
	/// </summary>
	public virtual IEnumerator OnBeforeMapViewLoaded()
	{
		yield break;
	}

	public override IEnumerator OnViewArrival(SceneFlightPlan flightPlan)
	{
		yield break;
	}

	public override IEnumerator OnViewDeparture(SceneFlightPlan flightPlan)
	{
		yield break;
	}

	/// <summary>
	/// The map is about to be destroyed by a scene change.
	/// </summary>
	public virtual void BeginDestroy()
	{
	}

	/// <summary>
	/// A click on the map itself clears the selection, unless the camera was being dragged or
	/// zoomed or the interface took the touch.
	/// </summary>
	public virtual void OnMouseUpAsButton()
	{
		if ((Camera == null || !Camera.IsDraggingOrZooming) && !RootUI.IsTouchBlockedByUI(false)) {
			SetSelection(null);
		}
	}

	/// <summary>
	/// Makes a node view of kind T from its prefab at the position, as a child of the map; null
	/// when the map has no prefab of that kind.
	/// </summary>
	protected T CreateNodeView<T>(Vector3 position) where T : BaseMapNodeView
	{
		BaseMapNodeView prefab = Array.Find(nodeViewPrefabs, p => p != null && p.GetComponent<T>() != null);
		if (prefab == null) {
			Logger.WarnCh("UI", name, " has no node view of kind ", typeof(T).Name);
			return null;
		}
		GameObject go = Instantiate(prefab.gameObject, position, Quaternion.identity) as GameObject;
		go.transform.parent = transform;
		return go.GetComponent<T>();
	}
}

/*
 * Map node views handle a click by making themselves the map's selection and raising Clicked. The
 * generic MapNodeView creates its overlay from a prefab at Start and hands itself to it through
 * SetView. A mouse-up counts as a click only when UI is not blocking, the map camera is not
 * dragging or zooming, and the zoom threshold allows it.
 */
using System;

using UnityEngine;

public abstract class BaseMapNodeView : MonoBehaviour
{
    public Action<BaseMapNodeView> Clicked;

    public virtual void OnOverlayClicked()
    {
        OnClicked();
    }

    protected virtual void OnClicked()
    {
        if (MapView.CurrentMap)
        {
            MapView.CurrentMap.Selection = this;
        }

        if (Clicked != null)
        {
            Clicked(this);
        }
    }

    public virtual void GainedFocus()
    {
    }

    public virtual void LostFocus()
    {
    }
}

public abstract class MapNodeView<T> : BaseMapNodeView where T : MapNodeOverlayUI
{
	[SerializeField]
    protected T overlayUiprefab;
	[SerializeField]
	protected float clickableZoomThreshold = 0;
    
	protected T overlayUi;

	protected virtual void Start()
	{
		if (this.overlayUiprefab && !this.overlayUi)
		{
			CreateOverlayUi(this.overlayUiprefab);
		}
	}

	public virtual void OnMouseUpAsButton()
	{
		if (!RootUI.IsTouchBlockedByUI(false))
		{
            if (MapView.CurrentMap == null || !MapView.CurrentMap.Camera.IsDraggingOrZooming)
            {
                if (IsClickable())
                {
                    OnClicked();
                }
			}
        }
    }

    protected T CreateOverlayUi(MapNodeOverlayUI prefab)
    {
        T ui = null;
        if (prefab && MapView.CurrentMap)
        {
            ui = MapView.CurrentMap.AddOverlayUiPrefab<T>(prefab);
            if(ui != null)
                ui.SetView(this);
        }
        overlayUi = ui;
        
        return ui;
    }

	/// <summary>
	/// A threshold of 0 turns the check off. Otherwise the main camera's field of view must be at
	/// or below it; for example, a threshold of 40 accepts clicks at 35 but not at 50.
	/// </summary>
	private bool IsClickable()
	{
		return clickableZoomThreshold == 0 || Camera.main.fieldOfView <= clickableZoomThreshold;
	}
}

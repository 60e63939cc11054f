/*
 * Base for overlay labels that follow a map node: SetView tracks the view's transform, stores the
 * view and calls the subclass's Populate. Clicks on clickCollider go to the node view unless UI
 * blocks touch. Update destroys the overlay once its node view is gone.
 */
using UnityEngine;

public abstract class MapNodeOverlayUI : TransformTrackingUI
{
	[SerializeField]
	protected UILabel        nameLabel;
	[SerializeField]
	protected UILabel        subtitleLabel;
	[SerializeField]
	protected Collider       clickCollider;

	protected BaseMapNodeView NodeView;

	protected virtual void Awake()
	{
		if (this.clickCollider != null)
		{
			UIUtils.MakeUIPassthrough(clickCollider);
			UIEventListener.Get(this.clickCollider.gameObject).onClick = delegate(GameObject s)
			{
				if (!RootUI.IsTouchBlockedByUI(true))
				{
					OnColliderClicked();
				}
			};
		}
	}

	protected virtual void OnColliderClicked()
	{
		if (NodeView)
		{
			NodeView.OnOverlayClicked();
		}
	}

	protected virtual void Update()
	{
		if (!NodeView)
		{
			Destroy(this.gameObject);
		}
	}

    public virtual void SetView(BaseMapNodeView view)
	{
		Track(view.transform);
        NodeView = view;
		Populate();
	}

	public void Repopulate()
	{
		Populate();
	}

	protected abstract void Populate();
}

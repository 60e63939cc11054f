using UnityEngine;

/// <summary>
/// Interface over an entity of the world view, kept on the view's overlay panel: it stays over the
/// entity's view, and goes when the entity leaves the world (an upgrade puts a new entity in its
/// place, which makes its own).
/// </summary>
public class WorldCanvasOverlayUI : TransformTrackingUI
{
	public TileEntity TrackingEntity { get; private set; }

	public void Track(TileEntity entity)
	{
		TrackingEntity = entity;
		FollowEntityView();
	}

	protected virtual void Start()
	{
	}

	protected virtual void OnDestroy()
	{
	}

	protected override void LateUpdate()
	{
		if (TrackingEntity != null && TrackingEntity.IsRemoved)
		{
			Destroy(gameObject);
			return;
		}
		if (!Target)
		{
			FollowEntityView();
		}
		base.LateUpdate();
	}

	/// <summary>
	/// The entity's view may come after the overlay; until then there is nothing to follow.
	/// </summary>
	private void FollowEntityView()
	{
		if (TrackingEntity == null || !WorldView.Current)
		{
			return;
		}
		EntityView view = WorldView.Current.FindView(TrackingEntity);
		if (view)
		{
			Track(view.transform);
		}
	}
}

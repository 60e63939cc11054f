using UnityEngine;

/// <summary>
/// Interface over an entity of the world view, kept on the view's overlay panel: it stays over the
/// entity's view. When an upgrade replaces the entity it moves to the new one; when the entity is
/// removed for good it goes too.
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
			TileEntity replacement = TrackingEntity.Building != null ? TrackingEntity.Building.ReplacedBy : null;
			if (replacement == null || replacement.IsRemoved)
			{
				Destroy(gameObject);
				return;
			}
			Track(replacement);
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

using UnityEngine;

/// <summary>
/// The view of a building: its model's sub view (the one active, when the model has several for
/// its states) does the animating; this hands it the entity and turns the model for portraits.
/// </summary>
public class BuildingViewComponent : ViewComponent
{
	private BuildingSubViewComponent activeSubView;

	public BuildingSubViewComponent ActiveSubView
	{
		get
		{
			if (activeSubView == null || !activeSubView.gameObject.activeInHierarchy)
			{
				activeSubView = null;
				foreach (BuildingSubViewComponent subView in GetComponentsInChildren<BuildingSubViewComponent>(true))
				{
					if (activeSubView == null || subView.gameObject.activeInHierarchy)
					{
						activeSubView = subView;
						if (subView.gameObject.activeInHierarchy)
						{
							break;
						}
					}
				}
			}
			return activeSubView;
		}
	}

	public override void OnInit()
	{
		base.OnInit();
		if (ActiveSubView != null)
		{
			ActiveSubView.Entity = Entity;
		}
	}

	/// <summary>
	/// Turns the model about its vertical axis to face a camera.
	/// </summary>
	public void FaceToCamera(Camera camera)
	{
		if (camera == null)
		{
			return;
		}
		Vector3 toCamera = camera.transform.position - transform.position;
		toCamera.y = 0f;
		if (toCamera.sqrMagnitude > 0.0001f)
		{
			transform.rotation = Quaternion.LookRotation(toCamera, Vector3.up);
		}
	}
}

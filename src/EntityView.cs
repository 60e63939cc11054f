using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// The view of one entity in the world view: it sits where the entity is drawn, turns the way it
/// faces, carries the entity's model (the template's prefab for the owner's faction, from the model
/// factory), hands the entity to its view components, and goes when the entity leaves the world
/// (back to its pool when it came from one, its model back to the model's pool).
/// </summary>
public class EntityView : MonoBehaviour
{
	public TileEntity Entity { get; private set; }

	private Model model;

	public void SetEntity(TileEntity entity)
	{
		Entity = entity;
		gameObject.SetActive(true);
		if (WorldView.Current)
		{
			WorldView.Current.AddEntityVew(this);
		}
		AttachModel();
		entity.ForEachComponent<EntityComponent>(c => c.PopulateViewComponents(gameObject));
		foreach (ViewComponent component in GetComponentsInChildren<ViewComponent>(true))
		{
			component.Entity = entity;
			component.OnInit();
		}
		entity.Status.Died += HandleDied;
		UpdateTransform();
	}

	private void AttachModel()
	{
		UnityAsset prefab = EntityTemplateCommonUtils.GetPrefab(Entity.Template, Entity.Owner != null ? Entity.Owner.Faction : null);
		model = prefab != null && EntityModelFactory.Instance ? EntityModelFactory.Instance.GetModelForAsset(prefab, null) : null;
		if (model)
		{
			model.transform.parent = transform;
			model.transform.localPosition = Vector3.zero;
			model.transform.localRotation = Quaternion.identity;
		}
	}

	private void ReleaseModel()
	{
		if (model)
		{
			PooledObject pooled = model.GetComponent<PooledObject>();
			if (pooled && pooled.Pool)
			{
				model.transform.parent = pooled.Pool.transform;
				pooled.Release();
			}
			else
			{
				Destroy(model.gameObject);
			}
		}
		model = null;
	}

	public T FindViewComponent<T>() where T : ViewComponent
	{
		return GetComponentInChildren<T>(true);
	}

	private void HandleDied(EntityStatus status)
	{
		foreach (ViewComponent component in GetComponentsInChildren<ViewComponent>(true))
		{
			component.OnKilled();
		}
	}

	private void LateUpdate()
	{
		if (Entity == null)
		{
			return;
		}
		if (Entity.IsRemoved)
		{
			foreach (ViewComponent component in GetComponentsInChildren<ViewComponent>(true))
			{
				if (!component.Removable)
				{
					return;
				}
			}
			ReleaseView();
			return;
		}
		UpdateTransform();
	}

	private void UpdateTransform()
	{
		transform.position = Entity.Navigation != null ? Entity.ProjectedViewPosition : Entity.ViewPosition;
		if (Entity.Navigation != null)
		{
			transform.rotation = Entity.Navigation.GetProjectedViewOrientation(Time.deltaTime);
		}
	}

	private void ReleaseView()
	{
		foreach (ViewComponent component in GetComponentsInChildren<ViewComponent>(true))
		{
			component.OnRelease();
		}
		Entity.Status.Died -= HandleDied;
		ReleaseModel();
		Entity = null;
		if (WorldView.Current)
		{
			WorldView.Current.RemoveEntityView(this);
		}
		PooledObject pooled = GetComponent<PooledObject>();
		if (pooled)
		{
			gameObject.SetActive(false);
			pooled.Release();
		}
		else
		{
			Destroy(gameObject);
		}
	}
}

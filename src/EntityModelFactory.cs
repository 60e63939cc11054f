using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Makes the models of the current world view, through a model factory of its own. Before a battle
/// it allocates pools of the models the world will show: the defender's first, then the attacker's.
/// </summary>
public class EntityModelFactory : MonoBehaviour
{
	public const string PRE_BATTLE_TAG = "prebattle";
	public const string BATTLE_TAG = "battle";

	public static EntityModelFactory Instance { get; private set; }

	private ModelFactory models;

	private void Awake()
	{
		Instance = this;
		models = gameObject.AddComponent<ModelFactory>();
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// A model of asset, from the pools when there is one; null when the asset has no prefab.
	/// With forceUnpooled the model is always a fresh instance.
	/// </summary>
	public Model GetModelForAsset(UnityAsset asset, Vector3? position, bool forceUnpooled = false)
	{
		GameObject prefab = asset != null ? ResourceLoader.Instance.Load(asset) as GameObject : null;
		if (prefab == null)
		{
			return null;
		}
		if (forceUnpooled)
		{
			GameObject go = (GameObject)Instantiate(prefab, position ?? Vector3.zero, prefab.transform.rotation);
			go.transform.parent = transform;
			return go.AddComponent<Model>();
		}
		return models.GetModel(prefab, position);
	}

	public Coroutine RegisterPreBattle(TileWorld world)
	{
		return StartCoroutine(RegisterTask(world, world.DefensiveOwner, PRE_BATTLE_TAG));
	}

	public Coroutine RegisterBattle(TileWorld world)
	{
		return StartCoroutine(RegisterTask(world, world.OffensiveOwner, BATTLE_TAG));
	}

	/// <summary>
	/// Allocates one pooled model per entity of owner, grouped by prefab.
	/// </summary>
	private IEnumerator RegisterTask(TileWorld world, EntityOwner owner, string tag)
	{
		if (owner == null)
		{
			yield break;
		}
		Dictionary<GameObject, int> counts = new Dictionary<GameObject, int>();
		foreach (TileEntity entity in world.Entities.Entities)
		{
			if (entity.Owner != owner || (entity.TemplateAsBuilding == null && entity.TemplateAsTroop == null))
			{
				continue;
			}
			UnityAsset asset = EntityTemplateCommonUtils.GetPrefab(entity.Template, owner.Faction);
			GameObject prefab = asset != null ? ResourceLoader.Instance.Load(asset) as GameObject : null;
			if (prefab != null)
			{
				int count;
				counts.TryGetValue(prefab, out count);
				counts[prefab] = count + 1;
			}
		}
		foreach (KeyValuePair<GameObject, int> entry in counts)
		{
			if (!models.IsModelAllocated(entry.Key))
			{
				yield return models.AllocateModels(entry.Key, entry.Value, tag);
			}
		}
	}
}

/*
 * Pools model instances per template, falling back to plain instantiation when no pool exists or a
 * growing pool is empty. AllocateModels runs a coroutine that builds a pool whose constructor adds
 * a Model and a release hook, allocates asynchronously, registers the pool, bakes mesh batches
 * from the new instances, then deactivates them all. Pools and batches live in two dictionaries
 * keyed by template, and Clear drops both, matched either by template or by a tag hash appended to
 * names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class ModelFactory : MonoBehaviour
{
	#region Public interface

	public Model GetModel(GameObject template, Nullable<Vector3> pos = null)
	{
		Model result = null;
		Pool _pool;
		
		if (templatesToPools.TryGetValue(template, out _pool) && _pool.NumInstancesLeft > 0)
		{
			PooledObject _instance = _pool.Get();
			ReactivatePooledModel(_instance);
			
			result = _instance.GetComponent<Model>();
			
			if (pos != null)
			{
				_instance.transform.position = pos.Value;
			}
		}
		else
		{
			// With a non-growing empty pool, result stays null and the caller gets no model; a
			// growing pool's overflow is instantiated outside the pool, parented to the factory
			// with its own Model.
			bool _instantiateNew = _pool == null || _pool.EmptyPoolPolicy == Pool.EEmptyPoolPolicy.Grow;
			
			if (_instantiateNew)
			{
				GameObject _go = (GameObject)Instantiate(
					template, 
					(pos == null) ? Vector3.zero : pos.Value,
					template.transform.rotation);
				
				_go.transform.parent = transform;

				result = _go.AddComponent<Model>();
			}
		}
		
		return result;
	}
	
	public Coroutine AllocateModels(GameObject template, int count, string poolTag, Pool.EEmptyPoolPolicy emptyPoolPolicy = Pool.EEmptyPoolPolicy.Grow, Action<PooledObject> pooledInstanceConstructor = null)
	{
		return StartCoroutine(AllocateModels_Coroutine(template, count, poolTag, emptyPoolPolicy, pooledInstanceConstructor));
	}
	
	public void Clear(string tag)
	{
		Clear(
			_a =>
			{
				// Matches against the pool object's name, where AppendTagToName put the tag's
				// hash.
				return MatchesTag(templatesToPools[_a], tag);
			}
		);
	}
	
	public void Clear(GameObject template)
	{
		Clear(
			_a =>
			{
				return (_a == template);
			}
		);
	}

	public bool IsModelAllocated(GameObject template)
	{
		return (template && templatesToPools.ContainsKey(template));
	}
	
	public int GetCountAllocatedForModel(GameObject template)
	{
		int _count = 0;

		Pool _pool;
		if (templatesToPools.TryGetValue(template, out _pool))
		{
			_count = _pool.Count;
		}

		return _count;
	}

	#endregion
	#region Private functionality
	
	void Awake()
	{
		templatesToPools = new Dictionary<GameObject, Pool>(TYPICAL_COUNT);
		templatesToBatches = new Dictionary<GameObject, GameObject[]>(TYPICAL_COUNT);
		meshBaker = new MeshBaker();
		
		batchesNode = new GameObject("Batches").transform;
		batchesNode.parent = transform;
		
		poolsNode = new GameObject("Pools").transform;
		poolsNode.parent = transform;
		
		meshBaker.AttributesToBake = MeshBaker.Attributes.UV;
		meshBaker.AttributesToBake |= MeshBaker.Attributes.Normal;
	}
	
	private System.Collections.IEnumerator AllocateModels_Coroutine
	(
		GameObject template, 
		int count, 
		string poolTag,
		Pool.EEmptyPoolPolicy emptyPoolPolicy, 
		System.Action<PooledObject> pooledInstanceConstructor
	)
	{
		// With pooling turned off, no pool is built and GetModel instantiates fresh objects on
		// every call.
		if (!GameFeatures.Instance.Display_UsePooling)
		{
			yield break;
		}
		
		if (isAllocating)
		{
			Logger.Error(LoggingCategory.UI, "You must wait for AllocateModels to finish before calling it again");
			yield break;
		}
		
		if (count <= 0)
		{
			Logger.Error(LoggingCategory.UI, "ModelFactory.AllocateModels: Count must be greater than 0");
			yield break;
		}
		
		// Example: an existing pool of 10 satisfies a request for 8, while a request for 12 clears
		// the pool of 10 and rebuilds one with 12.
		int _existingCount = GetCountAllocatedForModel(template);
		if (_existingCount >= count)
		{
			Logger.Debug(string.Format("ModelFactory.AllocateModels: Models for '{0}' are already allocated with higher count. Skipping.", template.name));
			yield break;
		}

		Clear(template);
		
		isAllocating = true;

		// Collects every instance the constructor creates, for baking and the final deactivation
		// pass.
		List<GameObject> _instances = new List<GameObject>();

		Pool _pool = Pool.Create(template, poolsNode);
		_pool.EmptyPoolPolicy = emptyPoolPolicy;
		_pool.Constructor =
		(_instance) =>
		{
			_instance.gameObject.AddComponent<Model>();
			_instance.OnReleased += DeactivatePooledModel;
			
			_instances.Add(_instance.gameObject);
			
			if (pooledInstanceConstructor != null)
				pooledInstanceConstructor(_instance);
		};

		// Yields until allocation finishes; the pool is registered only afterwards, so GetModel
		// instantiates fresh objects for this template until then.
		yield return _pool.AllocateAsync(count);
		
		AppendTagToName(_pool, poolTag);
		// Dictionary.Add throws on a duplicate key; the earlier Clear(template) removed any old
		// entry for this template.
		templatesToPools.Add(template, _pool);

		GameObject[] _batches = meshBaker.Bake(_instances);
		foreach (GameObject _batch in _batches)
		{
			AppendTagToName(_batch, poolTag);
			_batch.transform.parent = batchesNode;
		}
		templatesToBatches.Add(template, _batches);
		
		// Do one big deactivation pass at the end.
		// Also the reason for _instances so we don't have to call GetComponent<...>()
		foreach (GameObject _instance in _instances)
		{
			DeactivatePooledModel(_instance.GetComponent<PooledObject>());
		}

		isAllocating = false;
	}
	
	
	private void Clear(Predicate<GameObject> predicate)
	{
		List<GameObject> _keysToErase = new List<GameObject>();
		
		foreach (var _entry in templatesToPools)
		{
			Pool _pool = _entry.Value;
			
			if (predicate(_entry.Key))
			{
				foreach (GameObject _go in templatesToBatches[_entry.Key])
				{
					Destroy(_go);
				}
				
				Destroy(_pool.gameObject);
				
				_keysToErase.Add(_entry.Key);
			}
		}
		
		// Keys are removed after the loop because a dictionary cannot be modified while it is
		// being enumerated.
		_keysToErase.ForEach
		(
			_a =>
			{
				templatesToPools.Remove(_a);
				templatesToBatches.Remove(_a);
			}
		);
	}
	
	private bool MatchesTag(UnityEngine.Object element, string tag)
	{
		// Tags are compared through their hash strings as name suffixes; a null tag throws here,
		// and pools allocated with a null or empty tag never received a suffix.
		string _hash = tag.GetHashCode().ToString();
		return element.name.EndsWith(_hash);
	}
	
	private void AppendTagToName(UnityEngine.Object element, string poolTag)
	{
		if (!string.IsNullOrEmpty(poolTag))
		{
			element.name += poolTag.GetHashCode();
		}
	}
	
	private void ReactivatePooledModel(PooledObject instance)
	{
		instance.gameObject.SetActive(true);
		
		Animation[] _anims = instance.GetComponentsInChildren<Animation>();
		foreach (Animation _anim in _anims)
		{
			_anim.enabled = true;
		}
	}
	
	private void DeactivatePooledModel(PooledObject instance)
	{
		// Parked off screen before deactivating; this is also the release hook, so released
		// instances return to this state.
		instance.transform.position = Constants.OFFSCREEN_LOCATION;
		
		Animation[] _anims = instance.GetComponentsInChildren<Animation>();
		foreach (Animation _anim in _anims)
		{
			_anim.enabled = false;
		}
		
		instance.gameObject.SetActive(false);
	}
	
	#endregion
	#region Private vars
	
	const int TYPICAL_COUNT = 50;
	
	Dictionary<GameObject, Pool> templatesToPools;
	Dictionary<GameObject, GameObject[]> templatesToBatches;
	MeshBaker meshBaker;
	
	Transform batchesNode;
	Transform poolsNode;
	
	/// <summary>
	/// Set for the duration of one allocation so that a second AllocateModels call exits early.
	/// </summary>
	bool isAllocating = false;
	
	#endregion
}

/*
 * Hands out pooled projectile instances keyed by projectile id, creating a growing pool the first
 * time an id is requested and caching loaded prefabs by asset id so several projectile ids can
 * share one load. Each new pooled instance gets a Model and a VFXResetter, runs the caller's
 * constructor, is recorded with its view components, and starts inactive; release deactivates it
 * again. Get returns that recorded pair, or an empty struct when the asset is missing or the pool
 * yields no object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public sealed class ProjectileModelFactory : MonoBehaviour
{
	private Dictionary<GameObject, PooledProjectile> pooledProjectilesByObject = new Dictionary<GameObject, PooledProjectile>(); 
	private Dictionary<string, Pool> projectilePoolsById = new Dictionary<string, Pool>();
	private Dictionary<string, GameObject> cachedPrefabsById = new Dictionary<string, GameObject>(); 

	public PooledProjectile Get(ProjectileTemplate projectile, Action<GameObject> constructor)
	{
		Pool _pool = null;
		
		if (!projectilePoolsById.TryGetValue(projectile.id, out _pool))
		{
			GameObject _prefab = null;
			UnityAsset _asset = EntityTemplateCommonUtils.GetPrefab(projectile, null);
			if (_asset == null)
			{
				Logger.Error(LoggingCategory.AI, "Asset for " + projectile.id + " was null");
				return new PooledProjectile();
			}

			if (!cachedPrefabsById.TryGetValue(_asset.id, out _prefab))
			{
				_prefab = ResourceLoader.Instance.Load<GameObject>(_asset);
				cachedPrefabsById[_asset.id] = _prefab;
			}
			_pool = Pool.Create(_prefab, transform);
			_pool.name = projectile.id;
			_pool.EmptyPoolPolicy = Pool.EEmptyPoolPolicy.Grow;
			_pool.SmoothGrowth = true;
			
			// The lambda captures the constructor passed on the first Get for this id;
			// constructors passed on later calls are not used for this pool.
			_pool.Constructor = (instance) =>
			{					
				if (instance == null)
				{	
					Logger.Error(LoggingCategory.AI, "No instance for " + projectile.id);
					return;			
				}
				
				instance.OnReleased += delegate(PooledObject inst)
				{
					inst.gameObject.SetActive(false);
				};
				Model _model = instance.gameObject.AddComponent<Model>();
				_model.gameObject.AddComponent<VFXResetter>();
				if (constructor != null)
					constructor(instance.gameObject);					
				
				pooledProjectilesByObject.Add(instance.gameObject, new PooledProjectile()
				{
					Model = _model, 
					ViewComponents = instance.GetComponentsInChildren<ViewComponent>(),
				});				
				
				instance.gameObject.SetActive(false);
			};
			projectilePoolsById.Add(projectile.id, _pool);
		}
		
		PooledObject _object = _pool.Get();
		if (_object == null)
		{
			Logger.Warn(LoggingCategory.AI, "No pooled asset for " + projectile.id);
			return new PooledProjectile();			
		}
		GameObject _gameObject = _object.gameObject;
		
		// Instances are registered in the pool constructor above, so an object handed out by the
		// pool is found here.
		return pooledProjectilesByObject[_gameObject];
	}

	public struct PooledProjectile
	{
		public Model Model;
		public ViewComponent[] ViewComponents;
	}
}

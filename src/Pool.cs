using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of instances of a template (a plain GameObject when there is none), kept under the pool's
/// own GameObject. Each instance carries a PooledObject and goes through Constructor once when
/// made. Get hands out a free instance; when none is left, the pool grows by one or gives null, as
/// its policy says. A released instance comes back to the pool.
/// </summary>
public class Pool : MonoBehaviour
{
	public enum EEmptyPoolPolicy
	{
		Grow,
		ReturnNull,
	}

	/// <summary>
	/// Instances made per frame while allocating with smooth growth.
	/// </summary>
	public const int SMOOTH_GROWTH_PER_FRAME = 10;

	public EEmptyPoolPolicy EmptyPoolPolicy = EEmptyPoolPolicy.Grow;
	public bool SmoothGrowth;
	public Action<PooledObject> Constructor;

	private GameObject template;
	private readonly List<PooledObject> all = new List<PooledObject>();
	private readonly Stack<PooledObject> free = new Stack<PooledObject>();

	public static Pool Create(GameObject template, Transform parent)
	{
		GameObject go = new GameObject(template != null ? template.name + " Pool" : "Pool");
		if (parent != null)
		{
			go.transform.parent = parent;
		}
		Pool pool = go.AddComponent<Pool>();
		pool.template = template;
		return pool;
	}

	/// <summary>
	/// Instances the pool has made.
	/// </summary>
	public int Count
	{
		get { return all.Count; }
	}

	public int NumInstancesLeft
	{
		get { return free.Count; }
	}

	/// <summary>
	/// Makes count more instances; with smooth growth they are spread over frames.
	/// </summary>
	public Coroutine AllocateAsync(int count)
	{
		return StartCoroutine(AllocateTask(count));
	}

	private IEnumerator AllocateTask(int count)
	{
		for (int i = 0; i < count; i++)
		{
			free.Push(MakeInstance());
			if (SmoothGrowth && (i + 1) % SMOOTH_GROWTH_PER_FRAME == 0 && i + 1 < count)
			{
				yield return null;
			}
		}
	}

	private PooledObject MakeInstance()
	{
		GameObject go = template != null ? (GameObject)Instantiate(template) : new GameObject(name + " Item");
		go.transform.parent = transform;
		PooledObject pooled = go.AddComponent<PooledObject>();
		pooled.Pool = this;
		all.Add(pooled);
		if (Constructor != null)
		{
			Constructor(pooled);
		}
		return pooled;
	}

	public PooledObject Get()
	{
		while (free.Count > 0)
		{
			PooledObject pooled = free.Pop();
			if (pooled)
			{
				pooled.InPool = false;
				return pooled;
			}
		}
		if (EmptyPoolPolicy == EEmptyPoolPolicy.Grow)
		{
			PooledObject pooled = MakeInstance();
			pooled.InPool = false;
			return pooled;
		}
		return null;
	}

	/// <summary>
	/// Takes an instance back; called by PooledObject.Release.
	/// </summary>
	public void Return(PooledObject pooled)
	{
		if (pooled && !pooled.InPool && all.Contains(pooled))
		{
			pooled.InPool = true;
			free.Push(pooled);
		}
	}
}

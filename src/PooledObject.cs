using System;
using UnityEngine;

/// <summary>
/// Marks an instance that belongs to a Pool. Releasing it tells its listeners and gives it back.
/// </summary>
public class PooledObject : MonoBehaviour
{
	public Pool Pool;
	public bool InPool = true;

	public event Action<PooledObject> OnReleased;

	public void Release()
	{
		if (OnReleased != null)
		{
			OnReleased(this);
		}
		if (Pool)
		{
			Pool.Return(this);
		}
	}
}

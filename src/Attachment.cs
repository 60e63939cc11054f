using UnityEngine;

/// <summary>
/// Puts one object on another so it moves with it: a hit effect on the troop it hit.
/// </summary>
public static class Attachment
{
	/// <summary>
	/// Parents go to target, keeping where it is in the world.
	/// </summary>
	public static void AttachTo(GameObject go, Transform target)
	{
		if (go == null || target == null)
		{
			return;
		}
		Vector3 position = go.transform.position;
		Quaternion rotation = go.transform.rotation;
		go.transform.SetParent(target);
		go.transform.position = position;
		go.transform.rotation = rotation;
	}
}

using UnityEngine;

/// <summary>
/// Keeps the UI it is on through level loads: the object's root is not dropped when a new level
/// loads.
/// </summary>
public class SAUISceneLoadPersisted : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(transform.root.gameObject);
	}
}

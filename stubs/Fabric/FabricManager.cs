// Stand-in for Fabric (outside code, audio middleware): FabricManager, the root of the sound tree, where sound prefabs are loaded.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
	/// <summary>
	/// The one manager is the one whose object woke last. LoadAsset puts a sound object under the
	/// node named by a path of node names below the manager ("Dynamic", "Audio/VOSwitch", ...)
	/// and registers it as "path_objectName"; UnloadAsset drops that registration.
	/// </summary>
	public class FabricManager : MonoBehaviour
	{
		static FabricManager instance;

		readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

		public static FabricManager Instance
		{
			get { return instance; }
		}

		void Awake()
		{
			instance = this;
		}

		void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}

		/// <summary>The ids of the loaded sound objects.</summary>
		public ICollection<string> LoadedAssets
		{
			get { return loaded.Keys; }
		}

		public bool LoadAsset(GameObject asset, string targetPath)
		{
			if (asset == null || string.IsNullOrEmpty(targetPath))
			{
				return false;
			}
			Transform node = FindNode(targetPath);
			if (node == null)
			{
				return false;
			}
			asset.transform.parent = node;
			loaded[targetPath + "_" + asset.name] = asset;
			return true;
		}

		/// <summary>Drops the registration; the object itself is destroyed only when asked.</summary>
		public bool UnloadAsset(string id, bool destroyGameObject)
		{
			GameObject go;
			if (!loaded.TryGetValue(id, out go))
			{
				return false;
			}
			loaded.Remove(id);
			if (destroyGameObject && go != null)
			{
				Object.Destroy(go);
			}
			return true;
		}

		Transform FindNode(string path)
		{
			Transform node = transform.Find(path);
			if (node != null)
			{
				return node;
			}
			string[] parts = path.Split('/');
			return FindDeep(transform, parts[parts.Length - 1]);
		}

		static Transform FindDeep(Transform parent, string name)
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				Transform child = parent.GetChild(i);
				if (child.name == name)
				{
					return child;
				}
				Transform found = FindDeep(child, name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}

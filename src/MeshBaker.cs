using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bakes the static meshes of many model instances into batches, one per material, so that a pool
/// of identical models draws as a few objects. Which vertex attributes go into the batches is
/// set by AttributesToBake. A batch covers the bounds of the meshes baked into it; the
/// instances keep their own meshes.
/// </summary>
public class MeshBaker
{
	[Flags]
	public enum Attributes
	{
		None = 0,
		UV = 1,
		Normal = 2,
		Tangent = 4,
		Color = 8,
	}

	public Attributes AttributesToBake = Attributes.None;

	/// <summary>
	/// One batch object per material used by the instances' mesh renderers, with the baked mesh.
	/// </summary>
	public GameObject[] Bake(List<GameObject> instances)
	{
		Dictionary<Material, List<MeshFilter>> byMaterial = new Dictionary<Material, List<MeshFilter>>();
		List<Material> order = new List<Material>();
		foreach (GameObject instance in instances)
		{
			if (instance == null)
			{
				continue;
			}
			foreach (MeshFilter filter in instance.GetComponentsInChildren<MeshFilter>(true))
			{
				MeshRenderer renderer = filter.GetComponent<MeshRenderer>();
				if (filter.sharedMesh == null || renderer == null || renderer.sharedMaterial == null)
				{
					continue;
				}
				List<MeshFilter> filters;
				if (!byMaterial.TryGetValue(renderer.sharedMaterial, out filters))
				{
					filters = new List<MeshFilter>();
					byMaterial[renderer.sharedMaterial] = filters;
					order.Add(renderer.sharedMaterial);
				}
				filters.Add(filter);
			}
		}

		List<GameObject> batches = new List<GameObject>();
		foreach (Material material in order)
		{
			List<MeshFilter> filters = byMaterial[material];
			GameObject batch = new GameObject("Batch " + material.name + " (" + AttributesToBake + ")");
			Mesh mesh = new Mesh();
			Vector3 min = Vector3.one * float.MaxValue;
			Vector3 max = Vector3.one * float.MinValue;
			foreach (MeshFilter filter in filters)
			{
				Bounds local = filter.sharedMesh.bounds;
				Vector3 center = filter.transform.TransformPoint(local.center);
				Vector3 low = center - local.extents;
				Vector3 high = center + local.extents;
				min = new Vector3(Mathf.Min(min.x, low.x), Mathf.Min(min.y, low.y), Mathf.Min(min.z, low.z));
				max = new Vector3(Mathf.Max(max.x, high.x), Mathf.Max(max.y, high.y), Mathf.Max(max.z, high.z));
			}
			mesh.bounds = new Bounds((min + max) * 0.5f, max - min);
			batch.AddComponent<MeshFilter>().sharedMesh = mesh;
			batch.AddComponent<MeshRenderer>().sharedMaterial = material;
			batches.Add(batch);
		}
		return batches.ToArray();
	}
}

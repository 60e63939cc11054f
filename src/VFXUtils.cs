using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Finds the effects of a VFX set and the model nodes they go on. A node's type comes from its
/// name: the globals' VFX node config lists the node names of each type.
/// </summary>
public static class VFXUtils
{
	/// <summary>
	/// The type of a node by its name; false (and NoType) when no type lists it.
	/// </summary>
	public static bool GetNodeTypeFromNodeId(string nodeName, out VFXNodeType type)
	{
		type = VFXNodeType.NoType;
		VFXNodeConfig config = Config.Globals != null ? Config.Globals.vfxNodeConfig : null;
		if (config == null || config.vfxNodeNames == null || string.IsNullOrEmpty(nodeName))
		{
			return false;
		}
		foreach (VFXNodeNames names in config.vfxNodeNames)
		{
			if (names != null && names.nodeNames != null && names.nodeNames.Contains(nodeName))
			{
				type = names.type;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The index-th node of a type (in the holder's order); null when there are fewer.
	/// </summary>
	public static GameObject GetNodeOfType(this ICollection<GameObject> nodes, VFXNodeType type, int index = 0)
	{
		if (nodes == null)
		{
			return null;
		}
		int found = 0;
		foreach (GameObject node in nodes)
		{
			VFXNodeType nodeType;
			if (node != null && GetNodeTypeFromNodeId(node.name, out nodeType) && nodeType == type)
			{
				if (found == index)
				{
					return node;
				}
				found++;
			}
		}
		return null;
	}

	/// <summary>
	/// The asset of the set's effect of a type for a faction (its entry for the faction, else its
	/// own effect).
	/// </summary>
	public static bool FindAssetByType(VFXSetTemplate set, ICollection<GameObject> nodes, VFXNodeType type, FactionConfig faction, out UnityAsset asset)
	{
		asset = null;
		VFXTemplate vfx = set != null && set.vfx != null ? set.vfx.FirstOrDefault(v => v != null && v.vfxType == type) : null;
		if (vfx == null)
		{
			return false;
		}
		asset = GetAsset(vfx, faction);
		return asset != null;
	}

	/// <summary>
	/// The effect an attack of the given kind shows on the model, and the node it goes on: the
	/// set's effect that names the kind among its specific nodes, else its physical impact, on the
	/// first node of the effect's type.
	/// </summary>
	public static bool FindAssetAndNodeByString(VFXSetTemplate set, ICollection<GameObject> nodes, string attackType, FactionConfig faction, out UnityAsset asset, out GameObject node)
	{
		asset = null;
		node = null;
		if (set == null || set.vfx == null)
		{
			return false;
		}
		VFXTemplate vfx = set.vfx.FirstOrDefault(v => v != null && v.specificNodes != null && v.specificNodes.Contains(attackType))
			?? set.vfx.FirstOrDefault(v => v != null && v.vfxType == VFXNodeType.ImpactPhysical);
		if (vfx == null)
		{
			return false;
		}
		asset = GetAsset(vfx, faction);
		node = GetNodeOfType(nodes, vfx.vfxType);
		return asset != null && node != null;
	}

	/// <summary>
	/// Spawns the set's effects of a type on the nodes of that type (or the effect's specific nodes
	/// by name), each attached to its node; onlyFirst stops after the first spawned.
	/// </summary>
	public static List<GameObject> SpawnVFXForType(VFXSetTemplate set, ICollection<GameObject> nodes, VFXNodeType type, FactionConfig faction, bool onlyFirst = false)
	{
		List<GameObject> spawned = new List<GameObject>();
		if (set == null || set.vfx == null || nodes == null)
		{
			return spawned;
		}
		foreach (VFXTemplate vfx in set.vfx)
		{
			if (vfx == null || vfx.vfxType != type)
			{
				continue;
			}
			UnityAsset asset = GetAsset(vfx, faction);
			if (asset == null)
			{
				continue;
			}
			foreach (GameObject node in nodes)
			{
				if (node == null)
				{
					continue;
				}
				VFXNodeType nodeType;
				bool named = vfx.specificNodes != null && vfx.specificNodes.Length > 0;
				bool fits = named ? vfx.specificNodes.Contains(node.name) : GetNodeTypeFromNodeId(node.name, out nodeType) && nodeType == type;
				if (!fits)
				{
					continue;
				}
				Model model = EntityModelFactory.Instance.GetModelForAsset(asset, node.transform.position);
				if (model != null)
				{
					Attachment.AttachTo(model.gameObject, node.transform);
					spawned.Add(model.gameObject);
					if (onlyFirst)
					{
						return spawned;
					}
				}
			}
		}
		return spawned;
	}

	private static UnityAsset GetAsset(VFXTemplate vfx, FactionConfig faction)
	{
		UnityAsset byFaction = vfx.factionPrefab != null && vfx.factionPrefab.Length > 0 ? FactionUtils.Resolve(vfx.factionPrefab, faction) : null;
		return byFaction ?? vfx.vfxEffect;
	}
}

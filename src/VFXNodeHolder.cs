using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists the nodes of a model where its effects go (muzzles, feet, trails, damage points). An
/// attachment's nodes are added to the holders of the model it is put on.
/// </summary>
public class VFXNodeHolder : MonoBehaviour
{
	[SerializeField]
	private List<GameObject> fxNodes = new List<GameObject>();

	public ICollection<GameObject> FxNodes
	{
		get { return fxNodes; }
	}

	/// <summary>
	/// Takes in another holder's nodes, once each.
	/// </summary>
	public void AggregateHolder(VFXNodeHolder other)
	{
		if (other == null || other == this)
		{
			return;
		}
		foreach (GameObject node in other.FxNodes)
		{
			if (node != null && !fxNodes.Contains(node))
			{
				fxNodes.Add(node);
			}
		}
	}
}

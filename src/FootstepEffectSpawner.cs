using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Watches a model's feet and says when each one comes down: a foot that rose more than a step's
/// height above its lowest point and then comes back near it has landed.
/// </summary>
public class FootstepEffectSpawner : MonoBehaviour
{
	/// <summary>
	/// Height a foot has to rise, and to come back within, for a step.
	/// </summary>
	public float StepHeight = 0.05f;

	public event Action<GameObject> OnSpawnVFX;

	private class Foot
	{
		public GameObject Node;
		public float Lowest;
		public bool Raised;
	}

	private readonly List<Foot> feet = new List<Foot>();

	public void AddFoot(GameObject node)
	{
		if (node != null && !feet.Exists(f => f.Node == node))
		{
			feet.Add(new Foot { Node = node, Lowest = node.transform.position.y });
		}
	}

	public void ClearFeet()
	{
		feet.Clear();
	}

	private void LateUpdate()
	{
		foreach (Foot foot in feet)
		{
			if (foot.Node == null)
			{
				continue;
			}
			float y = foot.Node.transform.position.y;
			if (y < foot.Lowest)
			{
				foot.Lowest = y;
			}
			if (!foot.Raised && y > foot.Lowest + StepHeight)
			{
				foot.Raised = true;
			}
			else if (foot.Raised && y <= foot.Lowest + StepHeight * 0.5f)
			{
				foot.Raised = false;
				if (OnSpawnVFX != null)
				{
					OnSpawnVFX(foot.Node);
				}
			}
		}
	}
}

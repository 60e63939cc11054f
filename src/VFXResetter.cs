using UnityEngine;

/// <summary>
/// Restarts a pooled effect's particles each time it is taken from the pool (enabled again), so it
/// does not carry on from its last use.
/// </summary>
public class VFXResetter : MonoBehaviour
{
	private void OnEnable()
	{
		foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>(true))
		{
			particles.enableEmission = true;
			particles.Stop();
			particles.Play();
		}
	}
}

using UnityEngine;

/// <summary>
/// Lets an effect fade instead of vanishing: its particles stop being emitted and it is destroyed
/// FadeTime seconds later.
/// </summary>
public class VFXFadeOut : MonoBehaviour
{
	public float FadeTime = 1f;

	/// <summary>
	/// Fades an effect that can fade, and destroys any other at once.
	/// </summary>
	public static void FadeOrDestroy(GameObject effect)
	{
		if (effect == null)
		{
			return;
		}
		VFXFadeOut fade = effect.GetComponent<VFXFadeOut>();
		if (fade != null)
		{
			fade.FadeOut();
		}
		else
		{
			Destroy(effect);
		}
	}

	public void FadeOut()
	{
		foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>(true))
		{
			particles.enableEmission = false;
		}
		VFXAutoReleaser releaser = gameObject.GetComponent<VFXAutoReleaser>();
		if (releaser == null)
		{
			releaser = gameObject.AddComponent<VFXAutoReleaser>();
		}
		releaser.DestroyInSecs = Time.time + FadeTime;
	}
}

using UnityEngine;

/// <summary>
/// Destroys its object once the time reaches DestroyInSecs (a Time.time), so an effect can finish
/// before it goes.
/// </summary>
public class VFXAutoReleaser : MonoBehaviour
{
	public float DestroyInSecs;

	private void Update()
	{
		if (Time.time >= DestroyInSecs)
		{
			Destroy(gameObject);
		}
	}
}

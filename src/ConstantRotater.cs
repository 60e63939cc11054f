using UnityEngine;

/// <summary>
/// Rotates by Delta degrees per second around world axes, independent of frame rate.
/// </summary>
public class ConstantRotater : MonoBehaviour
{
	public Vector3 Delta;

	// Update is called once per frame
	void Update()
	{
		transform.Rotate(Delta * Time.deltaTime, Space.World);
	}
}

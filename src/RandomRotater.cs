/*
 * Spins the object about axis at speed degrees per second, on top of the fixed initialRotation.
 */
using UnityEngine;

public class RandomRotater : MonoBehaviour
{
	public Vector3 initialRotation;

	public Vector3 axis = new Vector3(0f, 0f, 1f);

	public float distance = 80f;

	private float t;

	public float speed = 0.01f;

	private void Update()
	{
		t += speed * Time.deltaTime;
		base.transform.localRotation = Quaternion.Euler(initialRotation) * Quaternion.AngleAxis(t, axis);
	}
}

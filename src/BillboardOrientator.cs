/*
 * Turns the object each late frame to face the main camera. Shear copies the camera's rotation,
 * while Rotate points the forward axis straight away from the camera.
 */
using UnityEngine;

public class BillboardOrientator : MonoBehaviour
{
	enum Mode
	{
		Shear,
		Rotate,
	}

	[SerializeField]
	Mode mode = Mode.Shear;

	Transform targetTransform;
	
	private void Start()
	{
		targetTransform = Camera.main.transform;
	}

	private void LateUpdate()
	{
		switch (mode)
		{
			case Mode.Shear    : transform.rotation = targetTransform.rotation; break;
			case Mode.Rotate   : transform.LookAt(transform.position * 2 - targetTransform.position, targetTransform.up); break;
		}
	}
}

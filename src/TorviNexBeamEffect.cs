using UnityEngine;

/// <summary>
/// A beam drawn between two points: its object sits at the start, faces the end and is stretched
/// along its forward axis to reach it.
/// </summary>
public class TorviNexBeamEffect : MonoBehaviour
{
	private Vector3 startPos;
	private Vector3 endPos;

	public Vector3 StartPos
	{
		get { return startPos; }
	}

	public Vector3 EndPos
	{
		get { return endPos; }
	}

	public void SetStartPos(Vector3 position)
	{
		startPos = position;
		Apply();
	}

	public void SetEndPos(Vector3 position)
	{
		endPos = position;
		Apply();
	}

	private void Apply()
	{
		transform.position = startPos;
		Vector3 span = endPos - startPos;
		if (span.sqrMagnitude > 0.0001f)
		{
			transform.rotation = Quaternion.LookRotation(span, Vector3.up);
			Vector3 scale = transform.localScale;
			transform.localScale = new Vector3(scale.x, scale.y, span.magnitude);
		}
	}
}

// Stand-in for NGUI (outside code): TweenRotationQuat, turns its object's local rotation along the shortest arc.
using UnityEngine;

public class TweenRotationQuat : UITweener
{
	public Quaternion from = Quaternion.identity;
	public Quaternion to = Quaternion.identity;

	public Quaternion value
	{
		get { return transform.localRotation; }
		set { transform.localRotation = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = isFinished ? to : Quaternion.Slerp(from, to, factor);
	}

	/// <summary>Turns from the current rotation to rot over duration seconds.</summary>
	public static TweenRotationQuat Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotationQuat comp = UITweener.Begin<TweenRotationQuat>(go, duration);
		comp.from = comp.value;
		comp.to = rot;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
		}
		return comp;
	}
}

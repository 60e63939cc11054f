// Stand-in for NGUI (outside code): UIDragDropContainer, marks an object that dragged items can be dropped into.
using UnityEngine;

public class UIDragDropContainer : MonoBehaviour
{
	/// <summary>Where dropped items go; the container's own transform when null.</summary>
	public Transform reparentTarget;
}

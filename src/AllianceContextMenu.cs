using System;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// A context menu of the alliance map, for a role's seat or a project. One is open at a time
/// (AllianceMapUI); it tells OnClosed when it closes, and the map UI then destroys it. While a
/// menu on a role's seat in the throne room is open, the map context says so, with the role, so
/// that prompts can follow the player there.
/// </summary>
public class AllianceContextMenu : MonoBehaviour
{
	/// <summary>
	/// The alliance map's context, set by the map UI before Open.
	/// </summary>
	[NonSerialized]
	public AllianceMapContext MapContext;

	public event Action OnClosed;

	public bool IsOpen { get; private set; }

	private AllianceRolePortrait seat;

	public virtual void Open()
	{
		IsOpen = true;
		gameObject.SetActive(true);
		seat = GetComponent<AllianceRolePortrait>();
		if (MapContext != null && seat != null) {
			MapContext.throneRoomOpen = BooleanOrDontCare.True;
			Session.Instance.Context.InvalidateContext();
		}
	}

	public virtual void Close()
	{
		if (!IsOpen) {
			return;
		}
		IsOpen = false;
		if (OnClosed != null) {
			OnClosed();
		}
	}

	/// <summary>
	/// The seat's role is known once the menu is set up, after it opened.
	/// </summary>
	protected virtual void LateUpdate()
	{
		if (IsOpen && MapContext != null && seat != null && seat.Role != null && MapContext.throneRoomRole_id != seat.Role.id) {
			MapContext.throneRoomRole_id = seat.Role.id;
			Session.Instance.Context.InvalidateContext();
		}
	}
}

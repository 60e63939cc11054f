using UnityEngine;

/// <summary>
/// A small menu shown over the UI beside what it is about (a row of a list), following it as it
/// moves. The menu is kept on screen: when its bounds would leave the screen it is shifted back,
/// and subclasses hear the shift (OnFitWithinScreenOffset), e.g. to keep an arrow pointing at the
/// target. Closing destroys it.
/// </summary>
public class BaseContextMenuOverlay : MonoBehaviour
{
	/// <summary>
	/// The widget whose size is kept on screen; its pivot is its centre.
	/// </summary>
	[SerializeField]
	protected UIWidget BoundWidget;

	private Transform target;
	private Vector3 targetOffset;

	protected virtual void Start()
	{
		Reposition();
	}

	protected virtual void LateUpdate()
	{
		Reposition();
	}

	/// <summary>
	/// Follows the target, offset from it in the UI's units.
	/// </summary>
	protected void Track(Transform target, Vector3 offset)
	{
		this.target = target;
		targetOffset = offset;
		Reposition();
	}

	private void Reposition()
	{
		if (target == null) {
			return;
		}
		Transform parent = transform.parent;
		Vector3 position = (parent != null ? parent.InverseTransformPoint(target.position) : target.position) + targetOffset;
		Vector3 shift = Vector3.zero;
		if (BoundWidget != null && SARootUI.HasInstance()) {
			float halfScreenWidth = SARootUI.Instance.Width * 0.5f;
			float halfScreenHeight = SARootUI.Instance.Height * 0.5f;
			float halfWidth = BoundWidget.width * 0.5f;
			float halfHeight = BoundWidget.height * 0.5f;
			shift.x = FitShift(position.x, halfWidth, halfScreenWidth);
			shift.y = FitShift(position.y, halfHeight, halfScreenHeight);
		}
		transform.localPosition = position + shift;
		OnFitWithinScreenOffset(shift);
	}

	/// <summary>
	/// How far a span centred at centre, of the half size, must move to lie within ±limit.
	/// </summary>
	private static float FitShift(float centre, float halfSize, float limit)
	{
		if (centre + halfSize > limit) {
			return limit - (centre + halfSize);
		}
		if (centre - halfSize < -limit) {
			return -limit - (centre - halfSize);
		}
		return 0f;
	}

	/// <summary>
	/// The shift applied to keep the menu on screen, in the UI's units.
	/// </summary>
	protected virtual void OnFitWithinScreenOffset(Vector3 offset)
	{
	}

	public virtual void Close()
	{
		Destroy(gameObject);
	}
}

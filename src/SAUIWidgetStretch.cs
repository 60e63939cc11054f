/*
 * On request, anchors the sibling UIWidget's left/right and/or top/bottom edges to a target
 * transform, using pixel offsets taken from the Offset rect.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
[ExecuteInEditMode]
public class SAUIWidgetStretch : MonoBehaviour
{
  public Transform Target;
  public bool Horizental;
  public bool Vertical;
  public Rect Offset;
  
  private void Start ()
  {
  }
  
  public void UpdateAnchors ()
  {
    if (Target == null) {
      // With no target set, the parent becomes the target and stays assigned for later calls.
      Target = transform.parent;
    }
    UIWidget widget = GetComponent<UIWidget>();
    if (Horizental) {
      widget.leftAnchor.target = Target;
      // Offset.x and Offset.width are the left and right offsets, and y and height are top and
      // bottom, all truncated to int.
      widget.leftAnchor.absolute = (int)Offset.x;
      widget.rightAnchor.target = Target;
      widget.rightAnchor.absolute = (int)Offset.width;
    } else {
      // Only anchors pointing at this target are cleared, so anchors set to other transforms
      // survive.
      if (widget.leftAnchor.target == Target) {
        widget.leftAnchor.target = null;
      }
      if (widget.rightAnchor.target == Target) {
        widget.rightAnchor.target = null;
      }
    }
    if (Vertical) {
      widget.topAnchor.target = Target;
      widget.topAnchor.absolute = (int)Offset.y;
      widget.bottomAnchor.target = Target;
      widget.bottomAnchor.absolute = (int)Offset.height;
    } else {
      if (widget.topAnchor.target == Target) {
        widget.topAnchor.target = null;
      }
      if (widget.bottomAnchor.target == Target) {
        widget.bottomAnchor.target = null;
      }
    }
    widget.UpdateAnchors();
  }
}

/*
 * Once at start, passes whether the root UI height reaches Height to GameObjectUtils.SetAllActive
 * for the listed objects.
 */
using UnityEngine;

public class ScreenHeightToggle : MonoBehaviour, Symbolic
{
  [SymbolInternal]
  public float Height;
  [SymbolInternal]
  public GameObject[] ShowAboveHeight;
  
  private void Start ()
  {
    if (ShowAboveHeight != null) {
      GameObjectUtils.SetAllActive(RootUI.Instance.Height >= Height, ShowAboveHeight);
    }
  }
}

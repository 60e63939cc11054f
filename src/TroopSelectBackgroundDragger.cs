/*
 * Subscribes to UIEventListener in Start and forwards clicks on this object to the current
 * TroopSelectView's HandleTap, when an instance exists.
 */
using UnityEngine;

public class TroopSelectBackgroundDragger : MonoBehaviour
{
    void Start()
    {
        UIEventListener listener = UIEventListener.Get(gameObject);
        listener.onDrag += HandleDrag;
        listener.onClick += HandleTap;
    }

    void HandleDrag(GameObject go, Vector2 drag) {
        
    }

    void HandleTap(GameObject go) {
        if(DialogBackgroundSceneView<TroopSelectView>.Instance) {
            DialogBackgroundSceneView<TroopSelectView>.Instance.HandleTap();
        }
    }
}

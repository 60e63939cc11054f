using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/**
 * This class is used to disable the world view (tiles and worldobjects) in certain dialogs
 */
public class WorldDisabler : MonoBehaviour
{
    /// <summary>
    /// Shared across all instances; the world stays hidden while any disabler is registered.
    /// </summary>
    static List<WorldDisabler> disablers = new List<WorldDisabler>();
    static bool worldHidden = false;
    static bool wasWorldActiveLastTime = false;
    static bool wasWarMapActiveLastTime = false;

    public static void Attach(Transform transform)
    {
        GameObject obj = new GameObject("WorldViewDisabler", typeof(WorldDisabler));
        obj.transform.parent = transform;
    }

    protected void OnEnable() {
        disablers.Add(this);

        StartCoroutine(DisableWorldView());
    }

    protected void OnDisable() {
        disablers.Remove(this);
    }

    protected void OnDestroy() {
        disablers.Remove(this);

        // Restores from the flags saved when the world was first hidden, and only if it was
        // hidden.
        if(disablers.Count <= 0 && worldHidden) { //cheap way to tell if were the last disabler from destruction
            SetWorldViewVisibility(true);
            worldHidden = false;
        }
    }

    private IEnumerator DisableWorldView()
    {
        // Hiding before the world view finishes loading would interrupt its asset loading, so it
        // waits.
        while (WorldView.Current != null && WorldView.IsReady() == false) {
            // Wait until the WorldView has finished its async asset loading before disabling it
            yield return null;
        }

        if(disablers.Count > 0 && !worldHidden) { //cheap way to tell if were the last disabler from first enabling
            SetWorldViewVisibility(false);
            worldHidden = true;
        }
    }

    private void SetWorldViewVisibility(bool state) {
        if (WorldView.Current) {
            if(!state) {
                // The prior active state is saved so closing restores it rather than forcing the
                // world on.
                wasWorldActiveLastTime = WorldView.Current.gameObject.activeSelf;
                WorldView.Current.gameObject.SetActive(false);
            } else {
                WorldView.Current.gameObject.SetActive(wasWorldActiveLastTime);
            }
        }

        if (WarMap.Current) {
            if (!state) {
                wasWarMapActiveLastTime = WarMap.Current.gameObject.activeSelf;
                WarMap.Current.gameObject.SetActive(false);
            }
            else {
                WarMap.Current.gameObject.SetActive(wasWarMapActiveLastTime);
            }
        }

    }

}

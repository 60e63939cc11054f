/*
 * Shows one to several troops in a scene that has preset containers and one camera for each troop
 * count. SetUp activates the first numSlots containers and only the camera that GetCamera picks;
 * Setup(troops) then fills the active containers in order of descending z. HandleTap casts a ray
 * from the touch point through the chosen camera onto the "foreground" layer and forwards the tap
 * to the container that was hit.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;

public class TroopSelectView : DialogBackgroundSceneView<TroopSelectView>
{
    [SerializeField]
    Troop3DContainer[] transformerContainers;

    int numTroops;

    [SerializeField]
    Camera[] sceneCameras;
    [SerializeField]
    Camera fallbackCamera;

    Camera selectedCamera;

    /// <summary>
    /// The result is cached in selectedCamera. With 3 troops and at least 3 scene cameras it picks
    /// sceneCameras[2]; with fewer cameras it picks fallbackCamera, or the last scene camera. It
    /// returns null when nothing is cached and sceneCameras is null or empty.
    /// </summary>
    public Camera GetCamera()
    {
        if (selectedCamera != null)
            return selectedCamera;

        if (sceneCameras != null && sceneCameras.Length >= numTroops && numTroops > 0) {
            selectedCamera = sceneCameras[numTroops - 1];
        } else if (sceneCameras != null && sceneCameras.Length > 0) {
            if (fallbackCamera != null)
                selectedCamera = fallbackCamera;
            else
                selectedCamera = sceneCameras[sceneCameras.Length - 1];
        }
        return selectedCamera;
    }

    public void SetUp(int numSlots)
    {
        numTroops = numSlots;

        // Display the desired number of troops
        if (transformerContainers != null)
        {
            for (int i = 0; i < transformerContainers.Length; i++)
            {
                Troop3DContainer container = transformerContainers[i];
                if (container != null)
                {
                    // Containers beyond numSlots are hidden; for example, with 2 slots only
                    // indices 0 and 1 stay active.
                    container.gameObject.SetActive(i < numSlots);
                }
            }
        }

        // Switch to the appropriate camera
        Camera camera = GetCamera();
        if (sceneCameras != null)
        {
            foreach (Camera cam in sceneCameras)
            {
                if (cam != null)
                {
                    // Only the chosen camera stays active; the fallback camera is also deactivated
                    // unless it was the one chosen.
                    cam.gameObject.SetActive(cam == camera);
                }
            }
        }
        
        if (fallbackCamera != null)
        {
            fallbackCamera.gameObject.SetActive(fallbackCamera == camera);
        }
    }

    public void HandleTap()
    {
        var touch = UICamera.currentTouch;

        if (touch != null) {
            var camera = GetCamera();
            if (camera != null) {
                var ray = camera.ScreenPointToRay(touch.pos);
                RaycastHit hit;
                // The ray reaches at most 1024 units and only hits colliders on the "foreground"
                // layer.
                if (Physics.Raycast(ray, out hit, 1024f, LayerMask.GetMask("foreground"))) {
                    var troopContainer = hit.collider.GetComponentInParent<Troop3DContainer>();
                    if (troopContainer) {
                        troopContainer.HandleTap();
                    }
                }
            }
        }
    }

    public List<Troop3DContainer> GetActiveTroopContainers() {
        List<Troop3DContainer> containers = new List<Troop3DContainer>();
        foreach (Troop3DContainer container in transformerContainers) {
            if (container.gameObject.activeSelf) {
                containers.Add(container);
            }
        }
        // Sorts by descending z truncated to an int, so z values of 5.7 and 5.2 both become 5 and
        // count as equal.
        containers.Sort((a, b) => (int)b.gameObject.transform.position.z - (int)a.gameObject.transform.position.z);
        return containers;
    }

    public void Setup(IEnumerable<TroopTemplate> troops)
    {
        // Activating containers first makes the sorted list below hold exactly the containers
        // shown for this troop count.
        SetUp(troops.Count());
        List<Troop3DContainer> activeContainers = GetActiveTroopContainers();
        IEnumerator<TroopTemplate> troopEnumerator = troops.GetEnumerator();
        foreach (Troop3DContainer container in activeContainers) {
            if(troopEnumerator.MoveNext()) {
                // Each troop is shown unlocked and at low detail; containers left over once the
                // troops run out keep whatever they showed before.
                container.Setup(troopEnumerator.Current, false, true);
            }
        }
    }

    protected override List<Camera> GetCameras()
    {
        return sceneCameras.ToList();
    }
}

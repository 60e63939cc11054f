/*
 * Session for visiting another base: it turns off debug-log recording, shows the visit HUD once
 * the view loads and, on arrival, zooms the camera onto the defending owner's castle. Ending the
 * session runs the setup's ExitOverride when one is given, otherwise the base return home.
 */
using System.Collections;
using UnityEngine;
using JsonFx.Json;
using com.torvinex.wolf;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class VisitWorldSession : WorldSessionTyped<VisitWorldSetup>
{
    public VisitWorldSession()
    {
        CanRecordLogs = false;
    }

    public override IEnumerator OnAfterWorldViewLoaded(WorldView worldView)
    {
        worldView.HudUi = VisitHud.Show();
        yield break;
    }
    
    public override IEnumerator OnWorldViewArrival(WorldView worldView, SceneFlightPlan flightPlan)
    {
        // zoom in on the castle after arriving
        if (World != null && World.DefensiveOwner != null)
        {
            TileEntity castle = World.DefensiveOwner.Castle;
            if (castle != null && worldView)
            {
                IsoCamera cam = worldView.Camera;

                Vector3 pos = castle.CenterPosition;

                // The start height is 60% of the way from max to min zoom and the target 90%; with
                // maxZoom 20 and minZoom 10 that is 14 then 11, both reached over 1.5 seconds.
                cam.CameraHeight = Mathf.Lerp(cam.maxZoom, cam.minZoom, 0.6f);

                float targetZoom = Mathf.Lerp(cam.maxZoom, cam.minZoom, 0.9f);
                cam.HardPanToPosition(pos.x, pos.y, 1.5f);
                cam.AnimateCameraHeight(targetZoom, 1.5f);
            }
        }
        yield break;
    }

    public override void OnEndOfSession()
    {
        // A set ExitOverride fully replaces the default return to home or last attack.
        if (TypedSetup.ExitOverride != null)
        {
            TypedSetup.ExitOverride();
        }
        else
        {
            base.OnEndOfSession();
        }
    }
}

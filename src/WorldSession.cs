/*
 * Base world component named by a world setup's session type, giving coroutine hooks around
 * loading, arriving at and leaving the world view, and a default end that returns to home or the
 * last attack. RecordLog writes battle log lines only while the engine is running, each stamped
 * with tick, random count and unique index; RecordInteractionLog writes '#'-prefixed lines, capped
 * in number, which StripNonDeterministicLog removes. The protected battle tasks show the
 * pre-battle screen before the view loads, then set the battle HUD and run a camera intro once it
 * has loaded.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;

public class WorldSession : TileWorldComponent
{
    private const int MAX_INTERACTION_LOG_COUNT = 128;

    /// <summary>
    /// Controls both appending to debugLog and the out-of-engine error; lines still go to the
    /// batval channel when false.
    /// </summary>
    public bool CanRecordLogs = true;

    private StringBuilder debugLog = new StringBuilder();
    private int interactionLogCount;

    protected PreBattleScreen introScreen;
    protected float introShownTime;

    public virtual IEnumerator OnBeforeWorldViewLoaded()
    {
        yield break;
    }

    public virtual IEnumerator OnAfterWorldViewLoaded(WorldView worldView)
    {
        yield break;
    }

    public virtual IEnumerator OnWorldViewArrival(WorldView worldView, SceneFlightPlan flightPlan)
    {
        yield break;
    }

    public virtual IEnumerator OnWorldViewDepature(WorldView worldView, SceneFlightPlan flightPlan)
    {
        yield break;
    }

    public virtual void OnEndOfSession()
    {
        Session.Instance.Scenes.GoToHomeOrLastAttack();
    }

    public void RecordLog(string format, params object[] objs)
    {
        // Outside the engine the line is dropped, with an error only when log recording is on.
        if (World != null && World.WithinEngine)
        {
            DoRecordLog(format, objs);
        }
        else if (CanRecordLogs)
        {
            Logger.Error(51, "Trying to record log from outside TileWorld engine.");
        }
    }

    public void RecordInteractionLog(string format, params object[] objs)
    {
        // The counter rises before writing, so the 128th call writes its line and then "#capped",
        // and every later call writes nothing.
        if (interactionLogCount < MAX_INTERACTION_LOG_COUNT)
        {
            ++interactionLogCount;

            if (World != null)
            {
                // The w suffix is the absolute value of the factory's last weak index.
                DoRecordLog("#" + format + " w" + Mathf.Abs(World.Factory.GetLastWeakIndex()), objs);
            }
            else
            {
                DoRecordLog("#" + format, objs);
            }

            if (interactionLogCount == MAX_INTERACTION_LOG_COUNT)
            {
                // adding this to distinguish a log that hit the cap
                DoRecordLog("#capped");
            }
        }
    }

    private void DoRecordLog(string format, params object[] objs)
    {
        string formatted = string.Format(format, objs);

        if (World != null)
        {
            if (World.BattleDirector != null)
            {
                // The d field is added only when a battle director exists, e.g. " @120 s34 i57
                // d40" after the message.
                formatted += string.Format(" @{0} s{1} i{2} d{3}",
                                                    World.TickNumber,
                                                    World.Random.Count,
                                                    World.Factory.GetLastUniqueIndex(),
                                                    World.BattleDirector.GetDestructionDonePercent());
            }
            else
            {
                formatted += string.Format(" @{0} s{1} i{2}",
                                    World.TickNumber,
                                    World.Random.Count,
                                    World.Factory.GetLastUniqueIndex());
            }
        }

        if (CanRecordLogs)
        {
            debugLog.AppendLine(formatted);
        }

        Logger.InfoCh("batval", formatted);
    }

    public string GetDebugLog()
    {
        return debugLog.ToString();
    }

    public static string StripNonDeterministicLog(string log) {
        // Removes each newline followed by '#' and the rest of that line, so "a\n#x\nb" becomes
        // "a\nb"; a '#' line at the very start has no newline before it and stays.
        return Regex.Replace(log, @"\n#.*", string.Empty);
    }

    protected IEnumerator BeforeBattleViewLoadedTask()
    {
        Sound.StopMusic();
    
        if (World.BattleSetup.BattleIntro)
        {
            introShownTime = Time.realtimeSinceStartup;
            introScreen = PreBattleScreen.Show(World.BattleSetup);

            // Waits until the screen reports Finished or the screen object is gone.
            while (introScreen && !introScreen.Finished)
            {
                yield return null;
            }
        }
    }

    protected IEnumerator AfterBattleViewLoadedTask(WorldView worldView)
    {
        // Without the intro the HUD is shown directly and the camera intro starts after 0.1
        // seconds.
        if (!World.BattleSetup.BattleIntro)
        {
            worldView.World.DisplayBridge.SetHud(HudType.Battle, true);
            yield return new WaitForSeconds(0.1f);

            worldView.StartCoroutine(BattleIntroSequence(worldView));
        }
        else
        {
            World.DisplayBridge.SetHud(HudType.Battle, true, true);

            if (introScreen)
            {
                // Time already passed since the screen was shown counts toward its minimum, so a
                // long load shortens or skips the wait unless the user skipped.
                float timeSinceIntro = Time.realtimeSinceStartup - introShownTime;
                while (!introScreen.Skipped && timeSinceIntro < introScreen.MinimumDisplayTime)
                {
                    timeSinceIntro += Time.deltaTime;
                    yield return null;
                }

                introScreen.FadeOut();
            }

            yield return new WaitForSeconds(0.1f);
            worldView.StartCoroutine(BattleIntroSequence(worldView));
        }
    }

    private IEnumerator BattleIntroSequence(WorldView worldView)
    {
        TileEntity castle = World.DefensiveOwner.Castle;
        WorldView view = WorldView.Current;

        if (castle != null && view)
        {
            IsoCamera cam = view.Camera;

            // Aims near the bottom corner: with width 40 and offset 5 the pan target is (35, 5).
            var pos = new Vector2(World.Setup.Width - GameFeatures.Instance.Camera_BattleIntroOffsetFromBottom,
                GameFeatures.Instance.Camera_BattleIntroOffsetFromBottom);

            // Zoom fractions run from min toward max here, the reverse of the visit session's
            // interpolation.
            cam.CameraHeight = Mathf.Lerp( cam.minZoom, cam.maxZoom, GameFeatures.Instance.Camera_BattleIntroStartZoom);

            var targetZoom = Mathf.Lerp(cam.minZoom, cam.maxZoom, GameFeatures.Instance.Camera_BattleIntroEndZoom);
            cam.AnimateCameraHeight(targetZoom, 2);
            // A duration of 0 moves the camera at once while the height animates over 2 seconds.
            cam.HardPanToPosition(pos.x, pos.y, 0);
        }

        yield return new WaitForSeconds(1);
        // Battle HUD is re-set one second after the intro camera move starts.
        World.DisplayBridge.SetHud(HudType.Battle, true);
    }
}

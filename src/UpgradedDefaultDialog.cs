/*
 * Upgrade dialog that shows how each changed stat grew. Bars are first filled with the previous
 * value measured against the max-level value, then tweened one by one toward the new value as the
 * dialog animation reports markers.
 */
using UnityEngine;
using System.Collections;
using com.torvinex.wolf.config;
using System.Collections.Generic;
using System;
using Holoville.HOTween;

public class UpgradedDefaultDialog : UpgradedBuildingDialog
{
    [SerializeField] List<StatBarSymbol> statBars = null;

    protected override void StartPopulation()
    {
        base.StartPopulation();

        StartCoroutine(StatBarsSequence(previousTemplate, thisTemplate));
    }

    protected IEnumerator StatBarsSequence(EntityTemplate fromTemplate, EntityTemplate toTemplate)
    {
        // A first build has no previous template, so every previous value reads as 0.
        List<EntityStat> prevStats = fromTemplate == null ? new List<EntityStat>() : EntityStatDisplayUtils.GenerateStats(fromTemplate);
        List<EntityStat> thisStats = EntityStatDisplayUtils.GenerateStats(toTemplate);
        List<EntityStat> maxStats = EntityStatDisplayUtils.GenerateStats(EntityConfigUtils.FindMaxLevel(toTemplate));

        List<string> changedStatNames = EntityStatDisplayUtils.GetChangedStatNames(prevStats, thisStats);
        // Only stats whose values differ between the two levels get a bar, in the order
        // GenerateStats returns them for the max level.
        maxStats = maxStats.FindAll(s => changedStatNames.Contains(s.name));

        // fill bars
        for (int idx = 0; idx < statBars.Count; idx++)
        {
            StatBarSymbol bar = statBars[idx];
            if (bar)
            {
                // Bars beyond the number of changed stats are hidden. With two changed stats, for
                // example, bars 0 and 1 show and bar 2 is hidden.
                EntityStat maxStat = maxStats == null || maxStats.Count <= idx ? null : maxStats[idx];
                if (maxStat == null)
                {
                    bar.gameObject.SetActive(false);
                    continue;
                }

                bar.gameObject.SetActive(true);
                float prevValue = GetValue(prevStats, maxStat);
                float thisValue = GetValue(thisStats, maxStat);

                bar.Title = EntityStatDisplayUtils.GetLocalisedName(maxStat);
                bar.SetValue(prevValue, maxStat.value);
                // The secondary value holds the target that the bar's main value is later tweened
                // to.
                bar.SetSecondaryValue(thisValue, 0);
                bar.SetTooltip(string.Empty);
            }
        }

        // animate
        for (int idx = 0; idx < statBars.Count; idx++)
        {
            StatBarSymbol bar = statBars[idx];
            if (bar)
            {
                // Bar idx waits until marker idx+1 has been reached, so bar 0 starts at marker 1
                // and bar 1 at marker 2. Hidden bars still wait their turn.
                while (lastAnimationMarkerIndex < idx+1)
                    yield return null;
                
                HOTween.To(bar, 0.75f, "DisplayedMainValue", bar.SecondaryValue);
            }
        }
    }

    private float GetValue(List<EntityStat> stats, EntityStat maxStat)
    {
        EntityStat result = EntityStatDisplayUtils.FindStat(stats, maxStat.name, true);
        return result == null ? 0 : result.value;
    }
}

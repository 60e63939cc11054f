/*
 * Counts the shots of a burst ability against the number of its postCastTimes, using server time.
 * It records when the first shot happened and, after each shot until the count exceeds the
 * expected total, moves finishLoop SPIN_DOWN seconds past that shot.
 */
using System;

using UnityEngine;

using com.torvinex.wolf.config;

public class AbilityViewBurst
{
    public const float SPIN_DOWN = 0.5f;

    public string abilityId;
    public int shotsExpected;
    public int shotsFired;
    public System.DateTime firstShotFired;
    public System.DateTime finishLoop;

    public AbilityViewBurst(AbilityTemplate ability)
    {
        abilityId = ability.soundKey;
        shotsExpected = ability.postCastTimes.Length;
    }

    public bool ShotsFired()
    {
        return shotsFired > 0;
    }

    public void ShotFired()
    {
        DateTime now = ServerTime.Instance.GetCurrentTime();
        if (shotsFired == 0)
            firstShotFired = now;
        shotsFired += 1;
        if (!AllShotsFired())
            finishLoop = now.AddSeconds(SPIN_DOWN);
    }

    public bool AllShotsFired()
    {
        // True only once one shot more than expected has been counted: with 3 expected, it turns
        // true on the fourth ShotFired.
        return shotsFired > shotsExpected;
    }

    public void Cancelled()
    {
        // Sets the count to the expected total, so the next ShotFired makes AllShotsFired true.
        shotsFired = shotsExpected;
    }

    public bool ShouldFinishLoop()
    {
        DateTime now = ServerTime.Instance.GetCurrentTime();
        if (now > finishLoop)
            return true;
        return false;
    }
}

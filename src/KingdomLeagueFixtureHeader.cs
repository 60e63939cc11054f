/*
 * Header for one fixture day in the league fixtures list. PopulateFixtureDay stores the league and
 * a 1-based day, and Update then redraws the header every frame. The current day is labelled as
 * today, with the war countdown. Earlier days are shown as complete. Later days show their local
 * start date and time.
 */
using System;
using UnityEngine;

#pragma warning disable 0169

public class KingdomLeagueFixtureHeader : MonoBehaviour
{
    [SerializeField]
    private UILabel dayLabel;

    [SerializeField]
    private UILabel noteLabel;

    private KingdomLeagueStage kingdomLeague;
    /// <summary>
    /// 1-based day number, compared with the league's 0-based DayIndex.
    /// </summary>
    private int day;

    public void PopulateFixtureDay(KingdomLeagueStage kingdomLeague, int day) {
        this.kingdomLeague = kingdomLeague;
        this.day = day;

        Update();
    }

    private void Update()
    {
        // The header draws nothing until PopulateFixtureDay has run.
        if (kingdomLeague == null) {
            return;
        }
        // Example: day 3 gives fixtureIndex 2. It is today when DayIndex is 2, complete when
        // DayIndex is 3 or more, and upcoming when DayIndex is 0 or 1.
        int fixtureIndex = day - 1;

        if (kingdomLeague.DayIndex == fixtureIndex)
        {
            PopulateUtil.Populate(dayLabel, Lang.Tran("kl-today", "day", day.ToString(), "TODAY"));
        }
        else
        {
            PopulateUtil.Populate(dayLabel, Lang.Tran("kl-day", "day", day.ToString(), "Day [day]"));
        }

        if (kingdomLeague.DayIndex == fixtureIndex && Session.Instance.Contests != null)
        {
            WarContestStage war = Session.Instance.Contests.War;

            // Only a war in progress with time left shows a countdown. Otherwise the note is
            // blank.
            if (war != null && war is WarStageInProgress)
            {
                TimeSpan timeLeft = war.GetTimeToExpire();
                if (timeLeft.TotalSeconds > 0) {
                    PopulateUtil.Populate(noteLabel, Lang.Tran("kl-remaining", "time", DateUtils.CreateFriendlyTimeSpanString(timeLeft), "[time] REMAINING"));
                }
                else {
                    PopulateUtil.Populate(noteLabel, string.Empty);
                }
            }
            else {
                PopulateUtil.Populate(noteLabel, string.Empty);
            }
        }
        // if it occurred earlier than today
        else if (kingdomLeague.DayIndex > fixtureIndex)
        {
            PopulateUtil.Populate(noteLabel, Lang.Tran("kl-complete", "COMPLETE"));
        }
        else {
            DateTime dayTime = kingdomLeague.GetStartDateForFixtureDay(fixtureIndex);
            dayTime = ServerTime.Instance.ServerToLocalTime(dayTime);
            // "g" is the culture's short date plus short time pattern.
            string timeStr = dayTime.ToString("g", System.Globalization.CultureInfo.CurrentCulture);
            PopulateUtil.Populate(noteLabel, Lang.Tran("kl-beginsat", "time", timeStr, "RAID BEGINS AT [time]"));
        }
    }
}

/*
 * Stores the war contest payload from a notification and, when it arrives live, passes it to the
 * profile's contests with the live update period.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

public class WarProgressNotification : NotificationBase
{
    private ContestTO contestTo;

    public WarProgressNotification()
    {
    }

    public override void PopulateFromTo(NotificationTO notificationTo)
    {
        base.PopulateFromTo(notificationTo);
        this.contestTo = notificationTo.warProgress;
    }

    protected override void OnAddedLive()
    {
        base.OnAddedLive();
        Profile.Contests.UpdateState(this.contestTo, ContestStateUpdatePeriod.Live);
    }
}

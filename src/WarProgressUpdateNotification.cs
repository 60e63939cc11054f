/*
 * Stores a per-player war progress update and applies it to the current war stage when the
 * notification arrives live; if no war stage exists, the update is dropped.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

public class WarProgressUpdateNotification : NotificationBase
{
    private WarPlayerProgressUpdateTO updateTo;

    public WarProgressUpdateNotification()
    {
    }

    public override void PopulateFromTo(NotificationTO notificationTo)
    {
        base.PopulateFromTo(notificationTo);
        this.updateTo = notificationTo.warProgressUpdate;
    }

    protected override void OnAddedLive()
    {
        base.OnAddedLive();
        WarContestStage war = Profile.Contests.War;
        if (war != null)
        {
            war.UpdatePlayerProgress(this.updateTo);
        }
    }
}

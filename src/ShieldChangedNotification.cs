/*
 * Carries a shield-change payload. When it arrives live, it sets the player's shield expiry time
 * from the payload's Unix timestamp, and ignores a missing payload or a non-positive expiry.
 */
using com.torvinex.wolf.commands;

public class ShieldChangedNotification : NotificationBase
{
    private ShieldChangeTO to;

    public ShieldChangedNotification()
    {
    }

    public override void PopulateFromTo(NotificationTO notificationTo)
    {
        base.PopulateFromTo(notificationTo);
        this.to = notificationTo.shieldChanged;
    }

    protected override void OnAddedLive()
    {
        base.OnAddedLive();
        if (this.to != null && this.to.shieldExpiry > 0L)
        {
            Profile.Records.ShieldExpiryTime = DateUtils.UnixTimeStampToDateTime(this.to.shieldExpiry);
        }
    }
}

/*
 * Shows a server-sent system message, as a dialog or a toast depending on its scope, only while
 * the message has not yet expired.
 */
using System;
using com.torvinex.wolf.commands;

public class SystemMessageNotification : NotificationBase
{
    private SystemMessageTO systemMessage;

    public SystemMessageNotification()
    {
    }

    public override void PopulateFromTo(NotificationTO notificationTo)
    {
        base.PopulateFromTo(notificationTo);
        this.systemMessage = notificationTo.systemMessage;
    }

    protected override void OnAddedNonHistoric(NotificationPeriod period)
    {
        // The expiry is converted from server time to local time before it is compared with the
        // current time. A message whose text translates to empty, or whose scope is neither Dialog
        // nor Toast, shows nothing.
        DateTime dateTime = ServerTime.Instance.ServerToLocalTime(this.systemMessage.expiry);
        DateTime currentTime = ServerTime.Instance.GetCurrentTime();

        if (currentTime < dateTime)
        {
            string text = Lang.Tran(this.systemMessage.langKey, this.systemMessage.fallbackText);
            if (!string.IsNullOrEmpty(text))
            {
                if (this.systemMessage.scope == SystemMessageTO.Scope.Dialog)
                {
                    BasicDialog.Show(text, null);
                    return;
                }

                if (this.systemMessage.scope == SystemMessageTO.Scope.Toast)
                {
                    AlertToast.AddToRootUI(text, 10f);
                }
            }
        }
    }
}

/*
 * Describes a tap on a notification: the shared base fields plus the notification id and text,
 * sent as Notification_Clicked.
 */
using System.Collections.Generic;

public class AnalyticsEventNotificationLanding : AnalyticsEventBase
{
    public int notificationID;
    public string text;

    public override string EventName => "Notification_Clicked";

    public override Dictionary<string, object> Data => new Dictionary<string, object>(base.Data)
    {
        { "Notification_ID", notificationID },
        { "Text", text }
    };
}

/*
 * Describes a return through a local notification. It shares the Notification_Clicked name with
 * the landing event and is told apart by a Type key fixed to LocalNotification.
 */
using System.Collections.Generic;

public class AnalyticsEventNotificationReturn : AnalyticsEventBase
{
    public int DaysAfterPlaying;
    public string Message;

    public override string EventName => "Notification_Clicked";

    public override Dictionary<string, object> Data => new Dictionary<string, object>(base.Data)
    {
        { "Type", "LocalNotification" },
        { "DaysSinceLastLogin", DaysAfterPlaying},
        {"Message",Message}
    };
}

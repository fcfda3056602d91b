/*
 * Describes a completed rewarded video. It carries the shared base fields plus the ad type and ad
 * number, sent as RV_Completed.
 */
using System.Collections.Generic;

public class AnalyticsEventRVCompleted : AnalyticsEventBase
{
    public int adNumber;
    public string adType;

    public override string EventName => "RV_Completed";

    public override Dictionary<string, object> Data => new Dictionary<string, object>(base.Data)
    {
        { "Ad_Type", adType },
        { "Ad_Number", adNumber },
    };
}

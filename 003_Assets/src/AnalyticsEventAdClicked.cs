/*
 * Describes an ad-click event. It carries the shared base fields plus the ad type and ad number,
 * and is sent under the name Ad_Clicked.
 */
using System.Collections.Generic;

public class AnalyticsEventAdClicked : AnalyticsEventBase
{
    public int adNumber;
    public string adType;

    public override string EventName => "Ad_Clicked";

    public override Dictionary<string, object> Data => new Dictionary<string, object>(base.Data)
    {
        { "Ad_Type", adType },
        { "Ad_Number", adNumber },
    };
}

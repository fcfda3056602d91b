/*
 * Describes a player attribution: the shared base fields plus the raw attribution data, sent as
 * one string under Raw_Data.
 */
using System.Collections.Generic;

public class AnalyticsEventPlayerAttribution : AnalyticsEventBase
{
    public string RawData;

    public override string EventName => "Player_Attribution";

    public override Dictionary<string, object> Data => new Dictionary<string, object>(base.Data)
    {{
        "Raw_Data", RawData },
    };
}

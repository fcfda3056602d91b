/*
 * Describes a map unlock: the shared base fields plus the unlocked map id under the key MapID.
 */
using System.Collections.Generic;

public class AnalyticsEventMapUnlock : AnalyticsEventBase
{
    public string MapId;
    public override string EventName => "Map_Unlocked";

    public override Dictionary<string, object> Data => new Dictionary<string, object>(base.Data)
    {
        {"MapID", MapId},
    };
}

/*
 * Describes a level-up: the shared base fields plus the reached level under the key Level.
 */
using System.Collections.Generic;

public class AnalyticsEventLevelUp : AnalyticsEventBase
{
    public int level;

    public override string EventName => "Level_Up";

    public override Dictionary<string, object> Data => new Dictionary<string, object>(base.Data)
    {
        {"Level", level},
    };
}

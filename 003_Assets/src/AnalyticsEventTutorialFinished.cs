/*
 * Describes the end of the tutorial. Besides the shared base fields it carries only a TutorialEnd
 * flag that is always true.
 */
using System.Collections.Generic;

public class AnalyticsEventTutorialFinished : AnalyticsEventBase
{
    public override string EventName => "Tutorial_End";

    public override Dictionary<string, object> Data => new Dictionary<string, object>(base.Data)
    {
        { "TutorialEnd", true }
    };
}

/*
 * Describes an energy change. It carries the shared base fields plus the amount, the energy type
 * and what triggered the change, and is sent as Energy_Update.
 */
using System.Collections.Generic;

public class AnalyticsEventEnergyUpdate : AnalyticsEventBase
{
    public string EnergyType;
    public string TriggeredBy;
    public int EnergyAmount;

    public override string EventName => "Energy_Update";

    public override Dictionary<string, object> Data => new Dictionary<string, object>(base.Data)
    {
        {"EnergyAmount", EnergyAmount},
        { "EnergyType", EnergyType },
        {"TriggeredBy", TriggeredBy}
    };
}

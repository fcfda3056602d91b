/*
 * Holds the fields that every analytics event shares and turns them into a payload. Each subclass
 * supplies EventName and overrides Data: it copies base.Data into a new dictionary and adds its
 * own keys. Every read therefore builds a fresh dictionary from the current property values.
 * GetData is a separate view, built by reflection and keyed by property names.
 */
using System;
using System.Collections.Generic;

public abstract class AnalyticsEventBase
{
    public int EventID { get; set; }
    public int PlayerLevel { get; set; }
    public int SessionID { get; set; }
    public string Version { get; set; }
    public string GameID { get; set; }
    public string JellyID { get; set; }
    public string IP { get; set; }
    public string UDID { get; set; }
    public string IDFA { get; set; }
    public string AppsFlyerID { get; set; }
    public string OS { get; set; }
    public string ApplicationPlatrofm { get; set; }
    public int EnergyBalance { get; set; }
    public double CoinsBalance { get; set; }
    public int StarBalance { get; set; }
    public double CoinsPerMinute { get; set; }

    public abstract string EventName { get; }

    /// <summary>
    /// Several keys differ from the property names: EventID goes out as EventNumber, SessionID as
    /// SessionNumber, and CoinsPerMinute as CoinsPerMinutes. Subclass initializers call Add, so a
    /// subclass key equal to any key here throws ArgumentException.
    /// </summary>
    public virtual Dictionary<string, object> Data => new Dictionary<string, object>
    {
        { "GameID", GameID },
        { "JellyID", JellyID },
        { "EventNumber", EventID },
        { "PlayerLevel", PlayerLevel },
        { "SessionNumber", SessionID },
        { "OperatingSystem", OS },
        { "ApplicationPlatform", ApplicationPlatrofm },
        { "Version", Version },
        { "UDID", UDID },
        { "IDFA", IDFA },
        { "AppsflyerID", AppsFlyerID },
        { "IP", IP },
        { "EnergyBalance", EnergyBalance },
        { "CoinsBalance", CoinsBalance },
        { "StarBalance", StarBalance },
        { "CoinsPerMinutes", CoinsPerMinute }
    };

    public Dictionary<string, object> GetData()
    {
        var thisType = GetType();
        var properties = new Dictionary<string, object>();
        // GetProperties returns only public properties, so subclass public fields such as adNumber
        // are left out, while EventName and Data themselves become entries. Reading Data here also
        // runs any work its getter does.
        var propertyInfos = thisType.GetProperties();

        foreach (var property in propertyInfos)
        {
            properties.Add(property.Name, property.GetValue(this));
        }

        return properties;
    }
}

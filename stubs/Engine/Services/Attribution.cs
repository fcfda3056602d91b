// Stand-in for the AppsFlyer attribution SDK (AppsFlyer, AppsFlyerTrackerCallbacks, JellyTools.Appsflyer); see README.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The attribution SDK. Started with init, it answers the conversion-data request through the
/// named callbacks object with an organic install, as the SDK does for an install without a campaign.
/// </summary>
public static class AppsFlyer
{
    private const string IdKey = "AppsFlyer.Id";

    /// <summary>Events sent, as "name|key=value,...".</summary>
    public static readonly List<string> Events = new List<string>();

    public static void init(string devKey, string callbackObjectName)
    {
        UnitySendMessage.Send(callbackObjectName, nameof(AppsFlyerTrackerCallbacks.didReceiveConversionData),
            "{\"af_status\":\"Organic\",\"is_first_launch\":\"" + (PlayerPrefs.HasKey(IdKey) ? "false" : "true") + "\"}");
        getAppsFlyerId();
    }

    /// <summary>
    /// The install's id, made on first use and kept across launches.
    /// </summary>
    public static string getAppsFlyerId()
    {
        if (!PlayerPrefs.HasKey(IdKey))
        {
            PlayerPrefs.SetString(IdKey, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + "-" + Guid.NewGuid().ToString("N").Substring(0, 16));
            PlayerPrefs.Save();
        }
        return PlayerPrefs.GetString(IdKey);
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        var values = new List<string>();
        foreach (KeyValuePair<string, string> pair in eventValues)
        {
            values.Add(pair.Key + "=" + pair.Value);
        }
        Events.Add(eventName + "|" + string.Join(",", values));
    }
}

/// <summary>
/// Receives the SDK's messages and raises them as events.
/// </summary>
public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
    public event Action<string> ConversionDataReceived;
    public event Action<string> ConversionDataFailed;

    public void didReceiveConversionData(string conversionData)
    {
        ConversionDataReceived?.Invoke(conversionData);
    }

    public void didReceiveConversionDataWithError(string error)
    {
        ConversionDataFailed?.Invoke(error);
    }
}

namespace JellyTools.Appsflyer
{
    /// <summary>
    /// The install's conversion data, with the SDK's field names.
    /// </summary>
    [Serializable]
    public class AppsflyerConversionData
    {
        public string af_status;
        public string media_source;
        public string is_first_launch;
    }

    /// <summary>
    /// The scene's attribution event sender.
    /// </summary>
    public class AppsflyerExecuter : MonoBehaviour
    {
        public static AppsflyerExecuter instance { get; private set; }

        public void SendEvent(string eventName, Dictionary<string, string> eventValues)
        {
            AppsFlyer.trackRichEvent(eventName, eventValues);
        }

        public string GetAppsFlyerID()
        {
            return AppsFlyer.getAppsFlyerId();
        }

        private void Awake()
        {
            instance = this;
        }
    }
}

/*
 * Static hub that stamps analytics events with session, device and player-balance fields,
 * serializes them and hands them to AnalyticsEventSender. Init must run first: it advances the
 * persisted session number and starts the one address lookup that every SendEvent awaits, so
 * events sent before Init stay pending. Session start records a clock reading and session end
 * records the wall-clock time. CheckIsSessionEnd uses that time to decide whether a pause of
 * MaxSecondsSessionPause seconds or more begins a new session. The event, popup, interstitial and
 * rewarded-video counters live in static fields, and Init and PromoteSession reset them.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using ColorGarden;
using Core.HyperEngine.Scripts.Engine.Analytics;
using JellyTools.Appsflyer;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing;

public static class AnalyticsManager
{
    private static float startTime;
    private static System.DateTime _sessionEndDate;
    private static string _gameID;
    private static int _playerLevel;

    // device info
    private static string _UDID;
    private static string _IDFA;
    private static string _version;
    private static string _jellyID;
    private static string _appsFlyerId;
    private static int _eventNumber;
    private static int _popupNumber;
    private static int _interstitialNumber;
    private static int _rvNumber;
    private static string _playerId;
    private static int _sessionLength;
    private static int _sessionNumber;
    private static string _applicationPlatform;
    private static string _OS;
    private static string _AttributionData;
    private static string _lastIAPPopupTrigger;

    public static int EnergyBalance => PlayerProgression.GetPlayerProgress().GameWealth.BlockEnergy.Amount;

    public static double CoinsBalance => PlayerProgression.GetPlayerProgress().GameWealth.PaidCoins.Amount;

    public static int StarBalance => PlayerProgression.GetPlayerProgress().StarsCollected;

    public static double CoinsPerMinute => PlayerProgression.GetPlayerProgress().GameWealth.PaidCoins.CoinsPerMin;

    public static List<string> IdMaps { get; set; }

    public static ProductPair[] CurrentProductPrices { get; set; }

    public static string AppsFlyerID { get; set; }

    public static string GameId
    {
        get
        {
            return _gameID;
        }
        set
        {
            _gameID = value;
        }
    }

    public static bool IsInit { get; set; }

    public static readonly int MaxSecondsSessionPause = 120;

    public static void Init()
    {
        _eventNumber = 0;
        _interstitialNumber = 0;
        _rvNumber = 0;
        _popupNumber = 0;
        // While a subscription is processing, the stored session number is reused rather than
        // incremented: a stored 4 gives 4 in that case and 5 otherwise. The result is written back
        // so the next launch continues from it.
        _sessionNumber = PlayerProgression.GetPlayerProgress().IsSubscribeProcessing ?
            PlayerPrefs.GetInt("SessionNumber", 0) : PlayerPrefs.GetInt("SessionNumber", 0) + 1;
        PlayerPrefs.SetInt("SessionNumber", _sessionNumber);
        // Not awaited, so Init returns before the address arrives, and SendEvent calls wait at
        // their await until it does.
        GetIPAsync();
    }

    // Events
    public static void SendInAppOpen(string product)
    {
    }

    public static void SendInAppFailed(string product, string reason)
    {
    }

    public static void SendInAppCompleted(string product, string tokenID)
    {
    }

    private static Dictionary<string, double> GetItemTypeAmount(Product productData)
    {
        var typeCounter = new Dictionary<string, double>();
        return typeCounter;
    }

    private static string GetInAppItemTypeKey(string productId)
    {
        switch (productId)
        {
            default: return "empty_product";
        }
    }

    public static void SendPopupOpenedEvent(string triggeredBy, bool isPushed)
    {
        // The trigger is kept for the closing event of the same popup.
        _lastIAPPopupTrigger = triggeredBy;
        // The counter is pre-incremented, so the first popup of a session is number 1, and
        // SendPopupClosedEvent reports that same number.
        SendEvent(new AnalyticsEventPopupOpened
        {
            popupNumber = ++_popupNumber,
            IsPushed = isPushed,
            TriggeredBy = triggeredBy
        });
    }

    public static void SendPopupClosedEvent()
    {
        // A close pairs with the most recent open: if two popups open before one closes, the close
        // reports the second popup's number and trigger.
        SendEvent(new AnalyticsEventPopupClosed
        {
            popupNumber = _popupNumber,
            PopupActionTaken = "Closed",
            TriggeredBy = _lastIAPPopupTrigger
        });
    }

    public static void SendEnergyUpdateEvent(string energyType, string triggeredBy, int energyAmount)
    {
        SendEvent(new AnalyticsEventEnergyUpdate
        {
            EnergyType = energyType,
            TriggeredBy = triggeredBy,
            EnergyAmount = energyAmount
        });
    }

    public static void SendMapUnlockEvent(string mapId)
    {
        SendEvent(new AnalyticsEventMapUnlock { MapId = mapId });
    }

    public static void SendAcceptGDPREvent()
    {
        SendEvent(new AnalyticsEventAcceptGDPR());
    }

    public static void SendTilePlayedEvent(TilePlayedAnalytics tilePlayedAnalytics)
    {
        SendEvent(new AnalyticsEventTilePlayed(tilePlayedAnalytics));
    }

    public static void SendTileStartedEvent(TileStartedEventData tileStartedEventData)
    {
        SendEvent(new AnalyticsEventTileStarted(tileStartedEventData));
    }

    public static void SendTutorialFinishedEvent()
    {
        SendEvent(new AnalyticsEventTutorialFinished());
    }

    //PurchaseStore
    public static void SendPurchaseStorePopupEvent(AnalyticsPurchaseStorePopupAction popupAction, PurchaseStoreType purchaseStoreType, string triggeredBy)
    {
        SendEvent(new AnalyticsEventPurchaseStorePopup(popupAction, purchaseStoreType, triggeredBy));
    }

    public static void SendNotificationReturnEvent(int days, string text)
    {
    }

    public static void SendAttributionDataEvent(string data)
    {
        SendEvent(new AnalyticsEventPlayerAttribution { RawData = data });
    }

    /// <summary>
    /// A shown ad is counted; its click and completion carry the number of the ad shown last.
    /// </summary>
    public static void SendAdShownEvent()
    {
        SendEvent(new AnalyticsEventAdShown { adNumber = ++_interstitialNumber, adType = "Interstitial" });
    }

    public static void SendAdClickedEvent()
    {
        SendEvent(new AnalyticsEventAdClicked { adNumber = _interstitialNumber, adType = "Interstitial" });
    }

    public static void SendRVShownEvent()
    {
        SendEvent(new AnalyticsEventRVShown { adNumber = ++_rvNumber, adType = "RewardedVideo" });
    }

    public static void SendRVCompletedEvent()
    {
        SendEvent(new AnalyticsEventRVCompleted { adNumber = _rvNumber, adType = "RewardedVideo" });
    }

	public static void SendLevelUpEvent(int level)
    {
        // The level is stored before sending, so this event and every later one carry it in
        // PlayerLevel.
        _playerLevel = level;
        SendEvent(new AnalyticsEventLevelUp()
        {
			level = level
        });
		
		// The extra event goes out only when an AppsflyerExecuter instance exists, and its name
		// embeds the level: level 7 gives Level_Reached_7.
		if(AppsflyerExecuter.instance != null){
			Dictionary<string, string> evValue = new Dictionary<string,string>();
            evValue.Add("Player_Level",_playerLevel.ToString());
            AppsflyerExecuter.instance.SendEvent("Level_Reached_" + level.ToString(),evValue);
		}
    }

    public static void SendSessionStartEvent()
    {
        // SendSessionEndEvent subtracts this reading to get the session length, so this call must
        // come before the matching end.
        startTime = Time.realtimeSinceStartup;
        
        SendEvent(new AnalyticsEventStartSession(IdMaps));
    }

    public static bool CheckIsSessionEnd()
    {
        // With no recorded end (MinValue) or a pause shorter than MaxSecondsSessionPause, the
        // session continues. For an end at T, a check at T+90 s returns false, while a check at
        // T+150 s runs PromoteSession and returns true.
        if (_sessionEndDate == System.DateTime.MinValue ||
            (System.DateTime.Now - _sessionEndDate).TotalSeconds < MaxSecondsSessionPause)
        {
            return false;
        }

        PromoteSession();

        return true;
    }

    public static void PromoteSession()
    {
        // Clearing the end date makes later CheckIsSessionEnd calls return false until
        // SendSessionEndEvent runs again. Unlike Init, this method increments the stored number
        // unconditionally.
        _sessionEndDate = System.DateTime.MinValue;
        _eventNumber = 0;
        _interstitialNumber = 0;
        _rvNumber = 0;
        _popupNumber = 0;
        _sessionNumber = PlayerPrefs.GetInt("SessionNumber", 0) + 1;
        PlayerPrefs.SetInt("SessionNumber", _sessionNumber);
    }

    public static void SendSessionEndEvent(float waitTime = 0)
    {
        _sessionEndDate = System.DateTime.Now;
        // waitTime is subtracted from the elapsed real time before rounding: a start at 10.0, an
        // end at 310.4 and a waitTime of 5 give 295.
        var length = Mathf.RoundToInt(Time.realtimeSinceStartup - startTime - waitTime);
        SendEvent(new AnalyticsEventEndSession(IdMaps)
        {
            SessionLength = length,
        });
    }

    /// <summary>
    /// Because the method is async void, callers can neither await it nor see its failures, so
    /// every exception is logged in the catch below. When AnalyticsEventSender.instance is missing,
    /// nothing is sent and no event number is used.
    /// </summary>
    private static async void SendEvent(AnalyticsEventBase analyticsEvent)
    {
        try
        {
            if (AnalyticsEventSender.instance)
            {
                analyticsEvent.PlayerLevel = _playerLevel;
                // The number is taken before the await, so IDs follow call order even when sends
                // resume later. The first event after a reset gets 0.
                analyticsEvent.EventID = _eventNumber++;
                analyticsEvent.SessionID = _sessionNumber;
                analyticsEvent.Version = _version;
                // Waits for the shared address lookup and returns at once after it has completed.
                // The fields below are read when execution resumes, so they hold the values of
                // that moment, not of the call.
                analyticsEvent.IP = await _ipSource.Task;
                analyticsEvent.GameID = _gameID;
                analyticsEvent.OS = _OS;
                analyticsEvent.ApplicationPlatrofm = _applicationPlatform;
                analyticsEvent.JellyID = _jellyID;
                analyticsEvent.UDID = _UDID;
                analyticsEvent.IDFA = _IDFA;
                analyticsEvent.EnergyBalance = EnergyBalance;
                analyticsEvent.CoinsBalance = CoinsBalance;
                analyticsEvent.StarBalance = StarBalance;
                analyticsEvent.CoinsPerMinute = CoinsPerMinute;

				if(AppsflyerExecuter.instance != null){
					analyticsEvent.AppsFlyerID = AppsflyerExecuter.instance.GetAppsFlyerID();
				} else {
					analyticsEvent.AppsFlyerID = AppsFlyerID;
				}

                Dictionary<string, object> dataDictionary = analyticsEvent.Data;

                // Each send gets a fresh GUID, so two events with identical data still differ.
                string result = JsonConvert.SerializeObject(new Dictionary<string, object>()
                {
                    {"event", analyticsEvent.EventName},
                    {"properties", dataDictionary},
                    {"guid", System.Guid.NewGuid().ToString()}
                });

                // Base64 output is pure ASCII, so the ASCII conversion below maps each character
                // to exactly one byte.
                string encoded = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(result));
                Debug.Log( "Sending Analytic Event \n " + result );

                byte[] bytes = Encoding.ASCII.GetBytes( encoded );
                // With UseAmazonSQS set, the sender also receives the Base64 string; otherwise it
                // gets only the bytes.
                if (AnalyticsEventSender.instance.UseAmazonSQS)
                {
                    AnalyticsEventSender.instance.SendEvent(bytes, encoded);
                }
                else
                {
                    AnalyticsEventSender.instance.SendEvent(bytes);
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(string.Format("Catch exception: {0}", e));
        }
    }

    /// <summary>
    /// Fetches this device's address from the sender's ipURL; a failed fetch gives an empty
    /// string, so the events waiting for it still go out.
    /// </summary>
    private static async void GetIPAsync()
    {
        try
        {
            // A missing AnalyticsEventSender.instance also throws here and takes the catch path.
            _ipSource.TrySetResult(await Download(AnalyticsEventSender.instance.ipURL));
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(string.Format("IP not fetched: {0}", e.Message));
            _ipSource.TrySetResult("");
        }
    }

    /// <summary>
    /// Completed only once and never reset, so a repeated Init downloads again, but TrySetResult
    /// cannot replace the first stored address.
    /// </summary>
    private static readonly TaskCompletionSource<string> _ipSource = new TaskCompletionSource<string>();

    private static async Task<string> Download(string uri)
    {
        var webRequest = (HttpWebRequest)WebRequest.Create(uri);

        webRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

        WebResponse webResponse = await webRequest.GetResponseAsync();

        // The response, its stream and the reader are disposed once the whole body has been read
        // as one string.
        using (HttpWebResponse response = (HttpWebResponse)webResponse)
        {
            using (Stream stream = response.GetResponseStream())
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    return await reader.ReadToEndAsync();
                }
            }
        }
    }
}

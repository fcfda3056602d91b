/*
 * Unity singleton that delivers serialized analytics events and turns app lifecycle and ad
 * callbacks into analytics calls. SendEvent either hands a message to the SQS component or posts
 * the bytes over a shared HttpClient. Each post is chained onto the previous one through _sending,
 * so posts go out one at a time in call order. Pause, resume and quit notices drive session end
 * and start through AnalyticsManager, and IronSource ad events are forwarded while SendAdsEvents
 * is on.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public class AnalyticsEventSender : MonoSingleton<AnalyticsEventSender>
{
    public              string eventsURL;
    public              string debugEventURL;
    /// <summary>
    /// Answers with the caller's IP address as plain text.
    /// </summary>
    public              string ipURL;
    public              string gameID;
    public              AWSSDK.Examples.SQSExample SQS;
    private             bool       _sessionPromoted;
    [SerializeField] private float _timeout;
    [SerializeField] private int   _maxRetryAmount;
    private float _lastPause;
    private bool  _didPause;
    /// <summary>
    /// One static client serves every post, so connections are reused across events.
    /// </summary>
    private static readonly HttpClient _client = new HttpClient();
    /// <summary>
    /// Tail of the send chain; it starts completed so that the first post runs at once.
    /// </summary>
    private Task _sending = Task.CompletedTask;

    public bool SendAdsEvents = true;
    public bool UseAmazonSQS  = true;
    
    protected override void InternalInit()
    {
        // gameID must be set before init, because ToLower on null throws; AnalyticsManager
        // receives the lowercased id.
        gameID = gameID.ToLower();

        InitGameAnalytics();
    }

    private void InitGameAnalytics()
    {

        AnalyticsManager.GameId = gameID;

        // InternalOnDestroy checks the same flag, so the flag must keep its value between init and
        // destroy or the handlers stay attached.
        if (SendAdsEvents)
        {
            IronSourceManager.AdShown += OnAdShown;
            IronSourceManager.AdClicked += OnAdClicked;
            IronSourceManager.RVShown += OnRVShown;
            IronSourceManager.RVCompleted += OnRVCompleted;
        }
    }

    /// <summary>
    /// With an SQS message the event goes to the SQS queue; otherwise it is posted to the events
    /// URL after the events before it, so the collector receives them in order.
    /// </summary>
    public void SendEvent(byte[] data, string SQSMessage = null)
    {
        if (SQSMessage != null)
        {
            SQS.SendMessageViaAnalytics(SQSMessage);
            return;
        }

        // The URL is chosen when SendEvent is called, not when the queued post actually runs.
        _sending = Post(_sending, GameConfiguration.DebugMode ? debugEventURL : eventsURL, data);
    }

    /// <summary>
    /// Each attempt waits at most _timeout seconds; a failed one is tried again up to
    /// _maxRetryAmount times, then the event is dropped.
    /// </summary>
    private async Task Post(Task previous, string url, byte[] data)
    {
        // Post catches every send error, so each link completes normally and the chain keeps going
        // after a dropped event.
        await previous;
        // Makes _maxRetryAmount + 1 attempts in total, so a value of 2 gives three tries. A
        // timeout cancels the request, lands in the catch and counts as one failed try.
        for (var attempt = 0; attempt <= _maxRetryAmount; attempt++)
        {
            try
            {
                using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(_timeout)))
                using (var response = await _client.PostAsync(url, new ByteArrayContent(data), timeout.Token))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        return;
                    }
                    Debug.LogWarning(string.Format("Analytics event refused: {0}", (int) response.StatusCode));
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning(string.Format("Analytics event not sent: {0}", e.Message));
            }
        }
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            _didPause = true;
            AnalyticsManager.SendSessionEndEvent(0f);
        }
        else
        {
            // Resume work runs only after a recorded pause, so a resume notice with no pause
            // before it does nothing.
            if (_didPause)
            {
                StopAllCoroutines();

                // A new session starts only if AnalyticsManager reports that the paused session
                // has ended.
                if (AnalyticsManager.CheckIsSessionEnd())
                {
                    AnalyticsManager.SendSessionStartEvent();
                    _sessionPromoted = false;
                }

                _didPause = false;
            }
        }
    }

    private void OnApplicationQuit()
    {
        AnalyticsManager.SendSessionEndEvent(0f);
    }

    private void OnAdShown()
    {
        AnalyticsManager.SendAdShownEvent();
    }

    private void OnAdClicked()
    {
        AnalyticsManager.SendAdClickedEvent();
    }

    private void OnRVShown()
    {
        AnalyticsManager.SendRVShownEvent();
    }

    private void OnRVCompleted()
    {
        AnalyticsManager.SendRVCompletedEvent();
    }

    protected override void InternalOnDestroy()
    {
        if (SendAdsEvents)
        {
            IronSourceManager.AdShown -= OnAdShown;
            IronSourceManager.AdClicked -= OnAdClicked;
            IronSourceManager.RVShown -= OnRVShown;
            IronSourceManager.RVCompleted -= OnRVCompleted;
        }
    }
}

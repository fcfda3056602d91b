/*
 * Starts the AppsFlyer SDK during service initialization and exposes its attribution data as a
 * task. A persistent callbacks GameObject is created under a fixed name, and its events are hooked
 * to complete a TaskCompletionSource. The SDK is then initialized with that object's name.
 * Received conversion data is also forwarded raw to analytics before being parsed for awaiters.
 */
using System.Threading;
using System.Threading.Tasks;
using Infra.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using XLog;
using JellyTools.Appsflyer;
using JellyTools.Utils;

namespace ColorGarden.Initialization.Service
{
    public class AppsFlyerService : IService, IAppsFlyerService
    {
        private readonly XLog.Logger Logger = LogManager.Default.GetLogger(nameof(AppsFlyerService));

        /// <summary>
        /// The same constant names the GameObject and is passed to AppsFlyer.init, so the two must
        /// stay equal.
        /// </summary>
        private const string AppsflyerTrackerCallbacksComponentName = "AppsFlyerTrackerCallbacks";
        private const string DevKey = "YOUR_APPSFLYER_DEV_KEY";
        private const string AppStoreId = "YOUR_APP_STORE_ID";

        private TaskCompletionSource<AppsflyerConversionData> _conversionDataSource;
        
        public Task Initialize(CancellationToken stopToken)
        {
            InitializeListener();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Initialize must run first, because the source is null until then and awaiting it would
        /// throw.
        /// </summary>
        public async Task<AppsflyerConversionData> GetAppsflyerConversionData()
        {
            return await _conversionDataSource.Task;
        }

        public string GetAppsFlyerId()
        {
            return AppsFlyer.getAppsFlyerId();
        }
        
        private AppsFlyerTrackerCallbacks CreateAppsFlyerTrackerCallbacks()
        {
            var gameObject = new GameObject(AppsflyerTrackerCallbacksComponentName);
            var callbacks = gameObject.AddComponent<AppsFlyerTrackerCallbacks>();
            // Keeps the callbacks object alive across scene loads, so conversion data that arrives
            // after a scene change still has a receiver.
            Object.DontDestroyOnLoad(gameObject);
            return callbacks;
        }
        
        private void InitializeListener()
        {
            _conversionDataSource = new TaskCompletionSource<AppsflyerConversionData>();
            var callbacks = CreateAppsFlyerTrackerCallbacks();
            // Handlers are attached before init, so they are in place for any callback that init
            // triggers.
            callbacks.ConversionDataReceived += AppsflyerTrackerCallbacksOnReceiveConversionData;
            callbacks.ConversionDataFailed += AppsflyerTrackerCallbacksOnReceiveConversionDataError;
            AppsFlyer.init(DevKey, AppsflyerTrackerCallbacksComponentName);
        }

        private void AppsflyerTrackerCallbacksOnReceiveConversionData(string rawConversionData)
        {
            AnalyticsManager.SendAttributionDataEvent(rawConversionData);
            // TrySetResult ignores reports after the first, so only the first result or error
            // reaches awaiters.
            _conversionDataSource.TrySetResult(JsonUtil.Deserialize<AppsflyerConversionData>(rawConversionData));
        }

        private void AppsflyerTrackerCallbacksOnReceiveConversionDataError(string error)
        {
            Logger.Error(error);
            _conversionDataSource.TrySetException(new System.Exception(error));
        }
    }
}

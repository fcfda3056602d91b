/*
 * Runs two startup services against a fresh save directory. The first-launch date is stored once
 * and must survive a later initialisation. The advertising id is only reported when the platform
 * supports it and tracking is allowed, and otherwise comes back empty.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ColorGarden.Communication.Authentication.Standalone;
using ColorGarden.Initialization.Service.LaunchDate;
using Infra.Core;
using UnityEngine;
using Xunit;

namespace ColorGarden.Tests
{
    public class StartupServicesTests
    {
        [Fact]
        public void FirstLaunchDateIsKeptOnLaterLaunches()
        {
            Application.persistentDataPath = GameBoot.NewSave();
            var storage = new PlayerPrefsLocalStorage();
            var firstLaunch = new LaunchDateService(storage);
            firstLaunch.Initialize(CancellationToken.None);
            DateTime first = firstLaunch.FirstLaunchDate;
            // The pause gives the next initialisation a later clock, so an overwritten date would
            // no longer equal the first one.
            Thread.Sleep(20);

            new LaunchDateService(storage).Initialize(CancellationToken.None);

            // Proves the first run really stored a date, so the equality below can't pass by
            // comparing two defaults.
            Assert.NotEqual(default(DateTime), first);
            Assert.Equal(first, new LaunchDateService(storage).FirstLaunchDate);
        }

        [Theory]
        [InlineData(true, true, "ad-id")]
        [InlineData(false, true, "")]
        [InlineData(true, false, "")]
        public void AdvertisingIdIsEmptyWhenUnavailableOrRefused(bool supported, bool tracking, string expected)
        {
            // The application flags are static, so the engine loop is reset and a new save used
            // for each case.
            EngineLoop.Reset();
            Application.persistentDataPath = GameBoot.NewSave();
            Application.AdvertisingIdentifierSupported = supported;
            Application.AdvertisingTrackingEnabled = tracking;
            Application.AdvertisingIdentifier = "ad-id";
            var service = new AdvertisingIdProviderService(new AdvertisingIdProvider(), new PlayerPrefsLocalStorage());

            Task initialize = service.Initialize(CancellationToken.None);
            GameBoot.Until(() => initialize.IsCompleted);
            // The flags are switched back to allowed before asking, so an empty result shows the
            // id was decided during Initialize and not when GetAdvertisingId is called.
            Application.AdvertisingIdentifierSupported = true;
            Application.AdvertisingTrackingEnabled = true;

            Assert.Equal(expected, service.GetAdvertisingId());
        }
    }
}

/*
 * Tests two infrastructure pieces without booting scenes. The first is id-keyed bindings in a
 * Zenject container that feed the reward popup controllers. The second is PlayerPrefsLocalStorage,
 * whose stored data follows Application.persistentDataPath.
 */
using System;
using System.IO;
using ColorGarden.Lobby.Controllers;
using ColorGarden.Lobby.Views.Popups;
using ColorGarden.Player;
using Infra.Controllers.Core;
using Infra.Core;
using TMPro;
using UnityEngine;
using Xunit;
using Zenject;

namespace ColorGarden.Tests
{
    public class InfraTests
    {
        [Fact]
        public void ContainerGivesEachRewardPopupControllerThePopupBoundWithItsId()
        {
            // The shared frame loop is reset before any GameObject is created.
            EngineLoop.Reset();
            var coinsPopup = new GameObject("CoinsPopup").AddComponent<CollectItemsFromRVPopup>();
            var energyPopup = new GameObject("EnergyPopup").AddComponent<CollectItemsFromRVPopup>();
            var container = new DiContainer();
            // Two popups of the same interface are told apart only by id, and each controller must
            // receive the one bound with its own id.
            container.Bind<ICollectItemsFromRVPopup>().WithId("CoinsFromRV").FromInstance(coinsPopup);
            container.Bind<ICollectItemsFromRVPopup>().WithId("EnergyFromRV").FromInstance(energyPopup);
            var factory = new ControllerFactory(container);

            // The distinct arguments 40 and 7 show which popup each controller was given.
            factory.Create<CollectCoinsFromRVPopupController>().Start(40f);
            factory.Create<CollectEnergyFromRVPopupController>().Start(7);

            Assert.Equal("40", coinsPopup.GetComponentInChildren<TextMeshProUGUI>().text);
            Assert.Equal("7", energyPopup.GetComponentInChildren<TextMeshProUGUI>().text);
        }

        [Fact]
        public void LocalStorageKeepsValuesByTypeAndByKeyInThePrefsFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cg-prefs-" + Guid.NewGuid().ToString("N"));
            // Milliseconds are included so the assertion checks an exact round trip.
            var launchDate = new DateTime(2024, 3, 5, 10, 20, 30, 123);
            Application.persistentDataPath = dir;
            var storage = new PlayerPrefsLocalStorage();
            storage.SetData(new UserSession { SessionToken = "s1", RefreshToken = "r1" });
            storage.SetData("FirstLaunchDate", launchDate);

            // In another folder the stored values are not found: a class reads as null and a
            // DateTime as its default.
            Application.persistentDataPath = Path.Combine(dir, "other");
            Assert.Null(storage.GetData<UserSession>());
            Assert.Equal(default(DateTime), storage.GetData<DateTime>("FirstLaunchDate"));

            Application.persistentDataPath = dir;
            UserSession session = storage.GetData<UserSession>();
            Assert.Equal("s1", session.SessionToken);
            Assert.Equal("r1", session.RefreshToken);
            Assert.Equal(launchDate, storage.GetData<DateTime>("FirstLaunchDate"));
            Directory.Delete(dir, true);
        }
    }
}

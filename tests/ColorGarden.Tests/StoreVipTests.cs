/*
 * Drives the lobby store and the VIP subscription by sending purchase results as engine messages.
 * Each test boots a save twice to reach the lobby and opens a store or popup. It then sends a
 * "success" message carrying a product name and checks paid coins, energy, the subscription flags
 * and the coin rate. Progress reads the shared player-progress object, so each assertion sees the
 * state the game keeps.
 */
using Assets.Core.HyperEngine.Scripts.Meta;
using Game.Scripts.UI.GameTopPanel;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace ColorGarden.Tests
{
    /// <summary>
    /// Jobs 9 and 10: the store from the lobby and the VIP subscription.
    /// </summary>
    public class StoreVipTests
    {
        private static PlayerProgressData Progress => PlayerProgression.GetPlayerProgress();

        /// <summary>
        /// The first start on a new save asks the terms, and the second, on the same save, lands in
        /// the lobby.
        /// </summary>
        private static void StartLobby()
        {
            string save = GameBoot.NewSave();
            GameBoot.Start(save);
            GameBoot.Start(save);
        }

        /// <summary>
        /// Delivers a "success" message with the product name to the named object. Running the loop
        /// 0.2 s then lets the reward and the closing of the store take effect.
        /// </summary>
        private static void Send(string target, string result)
        {
            UnitySendMessage.Send(target, "success", result);
            EngineLoop.Run(0.2f);
        }

        [Fact]
        public void StoreShowsItsPackagesAndEachPurchaseResultAddsItsRewardAndCloses()
        {
            StartLobby();
            double coins = GameManager.instance.GetPaidCoinsAmount();
            int energy = GameManager.instance.GetBlockEnergy().Amount;

            GameBoot.Tap("_storeButton");
            Assert.Equal("1000", GameBoot.Find("_smallCoinsPackage").transform.Find("_amountLabel").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("10", GameBoot.Find("_smallPacksPackage").transform.Find("_amountLabel").GetComponent<TextMeshProUGUI>().text);
            // Only the small packages are offered, and the large coin package is never created.
            Assert.Null(GameBoot.Find("_largeCoinsPackage"));
            GameBoot.Tap("_closeButton");
            Assert.Null(GameBoot.Find("_purchaseStore"));

            GameBoot.Tap("_storeButton");
            Send("_purchaseStore", "coins");
            Assert.Null(GameBoot.Find("_purchaseStore"));
            Assert.Equal(coins + 1000, GameManager.instance.GetPaidCoinsAmount());

            GameBoot.Tap("_storeButton");
            Send("_purchaseStore", "packs");
            // Energy is capped at the top panel's maximum, so a 10-pack adds less when energy is
            // near the cap.
            Assert.Equal(System.Math.Min(energy + 10, TopPanelView.instance.MaxEnergyAmount), GameManager.instance.GetBlockEnergy().Amount);

            GameBoot.Tap("_storeButton");
            Send("_purchaseStore", "monthly");
            Assert.True(Progress.IsSubscribed);
            GameBoot.Tap("_storeButton");
            // Once subscribed, the store button opens the VIP store instead of the regular one.
            Assert.NotNull(GameBoot.Find("_purchaseVipStore"));
        }

        [Fact]
        public void PremiumTileOpensVipPopupAndSubscribingGrantsPacksAndBoostOnceAndReloads()
        {
            StartLobby();
            // Sets the base coin rate to 100 and clears stars so the rate checks start from a
            // known value. Subscribing makes it 120, and unsubscribing brings it back to 100.
            TopPanelView.instance.GameResourcesConfig.StartCoinsPerPeriod = 100;
            TopPanelView.instance.SetStars(0);
            int energy = GameManager.instance.GetBlockEnergy().Amount;
            Assert.False(Progress.IsSubscribed);

            GameBoot.Find("WorldTile[0,2]").GetComponent<IPointerClickHandler>().OnPointerClick(new PointerEventData(null));
            EngineLoop.Run(0.2f);
            Send("VipPopup", "monthly");

            Assert.Null(GameBoot.Find("VipPopup"));
            Assert.True(Progress.IsSubscribed);
            Assert.False(Progress.IsSubscribeProcessing);
            // Subscribing from the popup also adds 5 to energy.
            Assert.Equal(energy + 5, GameManager.instance.GetBlockEnergy().Amount);
            Assert.Equal(120, GameManager.instance.GetCoinsPerMin(), 3);

            // Setting the subscription again adds nothing, so the 5 are granted once.
            GameManager.instance.SetSubscription(true);
            Assert.Equal(energy + 5, GameManager.instance.GetBlockEnergy().Amount);

            GameManager.instance.SetSubscription(false);
            EngineLoop.Run(0.2f);
            Assert.Equal(100, GameManager.instance.GetCoinsPerMin(), 3);
            // The info label shows the same rate of 100 with its localized unit suffix.
            Assert.Equal("100 / 小时", GameBoot.Text("_infoCoinPerMin"));
        }
    }
}

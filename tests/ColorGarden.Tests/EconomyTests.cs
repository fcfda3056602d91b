/*
 * Runs the real game through GameBoot on a save started twice, so each test begins on a relaunch
 * with the terms already approved. The static helpers are internal because RewardVideoTests
 * imports them. They read energy and paid coins from GameManager and seed tile (0, 0) in the saved
 * GameModel. They also click views directly and run a short EngineLoop stretch after every input
 * so the UI settles before the next assertion.
 */
using System;
using Assets.Core.HyperEngine.Scripts.Meta;
using Assets.Scripts;
using Game.Scripts.Model;
using Game.Scripts.UI.GameTopPanel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace ColorGarden.Tests
{
    /// <summary>
    /// Job 7: energy refill, coin harvest and offline earnings, on a relaunched save.
    /// </summary>
    public class EconomyTests
    {
        /// <summary>
        /// The port this class, and RewardVideoTests through the static import, passes to
        /// GameBoot.Start.
        /// </summary>
        internal const int Port = 5473;

        internal static TopPanelView Top => TopPanelView.instance;

        internal static int Energy => GameManager.instance.GetBlockEnergy().Amount;

        internal static double Coins => GameManager.instance.GetPaidCoinsAmount();

        internal static string Relaunched()
        {
            string save = GameBoot.NewSave();
            // The first start is the first launch on the new save; the second, after GameBoot
            // resets the game's static fields, is a relaunch on the same folder.
            GameBoot.Start(save, port: Port);
            GameBoot.Start(save, port: Port);
            return save;
        }

        /// <summary>
        /// Tile (0, 0) bought, built up to the height and harvesting the coins per period.
        /// </summary>
        internal static void SetTile(int harvest, int height = 0)
        {
            GameModel model = GameLogic.instance.GameModel;
            TileState state = model.GetTileState(model.CurrentMapData.Name, 0, 0);
            state.StarsHarvestingAmount = harvest;
            state.CompletedHight = height;
            state.IsBoughtByEnergy = true;
            model.SaveTile(state);
        }

        internal static void Click(string name)
        {
            // For objects such as world tiles that take pointer clicks without a Button; the
            // handler is called with null event data.
            GameBoot.Find(name).GetComponent<IPointerClickHandler>().OnPointerClick(null);
            EngineLoop.Run(0.2f);
        }

        internal static void Press(string view, string button)
        {
            // The button is looked up under the named view because names like _submitButton repeat
            // across popups and GameBoot.Find returns the first active match.
            GameBoot.Find(view).transform.Find(button).GetComponent<Button>().onClick.Invoke();
            EngineLoop.Run(0.2f);
        }

        /// <summary>
        /// Used for the 1 and 37 second timer waits, passing 0.5 as the second argument, while
        /// inputs are followed by plain 0.2 second runs.
        /// </summary>
        private static void Run(float seconds) => EngineLoop.Run(seconds, 0.5f);

        private static void SetEnergy(int amount) => Top.UpdateEnergyAmount(amount, BlockEnergyType.Package, "test");

        private static void HarvestDue()
        {
            // Both the saved accumulation date and the panel's harvesting update date are set to
            // now, after which the tests expect the collect button to be shown.
            GameManager.instance.UpdateLastAccumulationCoinsDate(DateTime.Now);
            Top.EconomyController.SetHarvestingUpdateDate(DateTime.Now);
            EngineLoop.Run(0.2f);
        }

        [Fact]
        public void FirstRunSetsStartCoinsAndEnergyAndARelaunchAddsTheCappedOfflineEarnings()
        {
            string save = GameBoot.NewSave();
            GameBoot.Start(save, port: Port);
            // These are the start values of a first launch.
            Assert.Equal(500, Coins);
            Assert.Equal(5, Energy);

            SetTile(5);
            GameManager.instance.UpdateBlockEnergyAmount(2, BlockEnergyType.Package, null);
            GameManager.instance.UpdateBlockEnergyTimer(DateTime.Now.AddHours(-3));
            GameManager.instance.UpdateLastAccumulationCoinsDate(DateTime.Now.AddHours(-10));
            // A third start on the same save, a relaunch that applies the energy timer and offline
            // time set just above.
            GameBoot.Start(save, port: Port);

            // 2 + 301 refills capped at 12; 10 hours offline capped at 4: 240 one-minute periods of 5 coins at 80%.
            Assert.Equal(12, Energy);
            Assert.Equal("已满", GameBoot.Text("_timer"));
            Assert.Equal(500 + 960, Coins);
            Assert.NotNull(GameBoot.Find("_collectButton"));
        }

        [Fact]
        public void EnergyRefillsEachPeriodUpToTheCapAndTheTimerStopsThere()
        {
            Relaunched();
            int start = Energy;
            Run(37);
            // Thirty-seven seconds of frames are expected to add exactly three refills.
            Assert.Equal(start + 3, Energy);

            SetEnergy(12);
            Run(37);
            Assert.Equal(12, Energy);
            Assert.Equal("已满", GameBoot.Text("_timer"));

            // Spent below the cap, a full stored period starts; its refill stops at the cap.
            SetEnergy(10);
            Run(1);
            // Below the cap a new refill period has begun, so the next refill lies more than 30
            // seconds ahead.
            Assert.True(GameManager.instance.GetBlockEnergy().UpdateDate > DateTime.Now.AddSeconds(30));
            Run(37);
            Assert.Equal(12, Energy);
            // Once the cap is reached the refill date is cleared to DateTime.MinValue, which stops
            // the timer.
            Assert.Equal(DateTime.MinValue, GameManager.instance.GetBlockEnergy().UpdateDate);
        }

        [Fact]
        public void DueHarvestIsCollectedFromThePopupWithAndWithoutTheVideoMultiplier()
        {
            Relaunched();
            SetTile(5);
            double start = Coins;
            // No harvest is due right after the relaunch, so there is no collect button.
            Assert.Null(GameBoot.Find("_collectButton"));

            HarvestDue();
            GameBoot.Tap("_collectButton");
            // The popup shows one period of the 5 coins given by SetTile(5).
            Assert.Equal("5", GameBoot.Text("_amountLabel"));
            Press("CollectHarvestingPopup", "_submitButton");
            Assert.Equal(start + 5, Coins);
            Assert.Null(GameBoot.Find("_collectButton"));
            // Collecting moves the accumulation date more than 50 seconds ahead, so no harvest is
            // due again at once.
            Assert.True(GameManager.instance.GetPaidCoins().LastAccumulationCoinsDate > DateTime.Now.AddSeconds(50));

            HarvestDue();
            GameBoot.Tap("_collectButton");
            Press("CollectHarvestingPopup", "_collectWithAdButton");
            // Collecting with the video pays 10, twice the 5 of a plain collection.
            Assert.Equal(start + 5 + 10, Coins);
        }

        [Fact]
        public void VipBoostsTheCoinsPerPeriodAndTheEnergyPerRefill()
        {
            Relaunched();
            SetTile(5);
            GameManager.instance.SetSubscription(true);
            GameBoot.Until(() => GameBoot.Find("_worldTitle") != null);

            // Compared to three decimal places: one period of 5 coins rises to 6 with the
            // subscription.
            Assert.Equal(6, Top.EconomyController.CalculateRewardCoinsPerPeriod(), 3);
            SetEnergy(12);
            Run(37);
            // The same 37 seconds now take 12 to 18, so with the subscription 12 is no longer the
            // cap.
            Assert.Equal(18, Energy);
        }
    }
}

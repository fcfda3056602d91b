/*
 * Relaunches a save through EconomyTests' helpers and port, brought in by the static import, and
 * presses the reward buttons of the out-of-energy and out-of-coins popups. Counters and next-play
 * dates are read from GameManager per map, keyed by the id of the last unlocked map. The last test
 * drives EnergyVideoReward directly, with IronSourceManager's Deliver flag deciding whether a
 * shown video is delivered.
 */
using System;
using System.Linq;
using Assets.Core.HyperEngine.Scripts.Meta;
using Assets.Scripts;
using ColorGarden.VideoReward;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Zenject;
using static ColorGarden.Tests.EconomyTests;

namespace ColorGarden.Tests
{
    /// <summary>
    /// Job 8: reward videos played through the Android host bridge, with per-map counters and cooldowns.
    /// </summary>
    public class RewardVideoTests
    {
        private static string Map => GameLogic.instance.GameModel.LastUnlockedMapDescription.id;

        /// <summary>
        /// The button stays in the popup; only its interactable flag tells whether a video is
        /// offered.
        /// </summary>
        private static bool RewardOffered => GameBoot.Find("_getRewardButton").GetComponent<Button>().interactable;

        private static void OpenOutOfEnergyPopup()
        {
            // With zero energy, submitting the spend popup for (2, 0) opens OutOfEnergyPopup.
            Top.UpdateEnergyAmount(0, BlockEnergyType.Package, "test");
            Click("WorldTile[2,0]");
            Press("SpentEnergyForColorTilePopup", "_submitButton");
        }

        [Fact]
        public void OutOfEnergyVideoGrantsEnergyAndCountsAndTheDailyLimitStartsTheCooldown()
        {
            Relaunched();
            // The coins counter is set to 2 beforehand so the end can check that energy videos
            // leave it alone.
            GameManager.instance.UpdateCoinsRVCounter(2, Map);
            for (int played = 1; played <= 5; played++)
            {
                OpenOutOfEnergyPopup();
                Assert.True(RewardOffered);
                Press("OutOfEnergyPopup", "_getRewardButton");
                // Each play grants 1 energy from 0.
                Assert.Equal(1, Energy);
                Assert.Equal("1", GameBoot.Text("_amountLabel"));
                // The counter reads 1 to 4 and wraps to 0 on the fifth play, the daily limit.
                Assert.Equal(played % 5, GameManager.instance.GetEnergyRVCounter(Map));
                Press("_energyFromRVPopup", "_submitButton");
                Press("OutOfEnergyPopup", "_closeButton");
            }

            // Reaching the limit sets the next energy video date about a day ahead.
            Assert.True(GameManager.instance.GetNextRVEnergyDate(Map) > DateTime.Now.AddHours(23.9));
            Assert.Equal(2, GameManager.instance.GetCoinsRVCounter(Map));
            OpenOutOfEnergyPopup();
            Assert.False(RewardOffered);
            Press("OutOfEnergyPopup", "_closeButton");

            // Moving the date into the past ends the cooldown.
            GameManager.instance.UpdateNextEnergyRVDate(DateTime.Now.AddSeconds(-1), Map);
            OpenOutOfEnergyPopup();
            Assert.True(RewardOffered);
        }

        [Fact]
        public void OutOfCoinsVideoPaysTheDoubledHarvestAndCounts()
        {
            Relaunched();
            SetTile(5, 2);
            Top.UpdateCoinsAmount(0);
            Click("WorldTile[0,0]");
            GameBoot.Until(() => GameBoot.Find("_blockButtonContainer") != null);
            Click("_blockButtonPrefab(Clone)");
            // A highlighted block of decoration level 2 or more is clicked with no coins, which
            // opens OutOfCoinsPopup.
            BlockManager.instance.Blocks.First(b => b.IsHighlighted && b.DecorationLevel >= 2)
                .GetComponent<IPointerClickHandler>().OnPointerClick(null);
            EngineLoop.Run(0.2f);

            Press("OutOfCoinsPopup", "_getRewardButton");
            // The video pays 10, twice the harvest of 5 set on the tile.
            Assert.Equal(10, Coins);
            Assert.Equal("10", GameBoot.Text("_amountLabel"));
            Assert.Equal(1, GameManager.instance.GetCoinsRVCounter(Map));
        }

        [Fact]
        public void AVideoNotPlayedGrantsNothingAndPlaysAreCountedPerDate()
        {
            Relaunched();
            DiContainer container = UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
            var reward = container.Resolve<EnergyVideoReward>();

            IronSourceManager.instance.Deliver = false;
            // When the video is not delivered the result is false and nothing is counted.
            Assert.False(reward.ShowVideo().Result);
            Assert.Equal(0, reward.PlayCountPerDate);

            IronSourceManager.instance.Deliver = true;
            Assert.True(reward.ShowVideo().Result);
            // A second instance from the container reads 1, so the count is kept outside the
            // instance that played.
            Assert.Equal(1, container.Instantiate<EnergyVideoReward>().PlayCountPerDate);
        }
    }
}

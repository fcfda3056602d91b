/*
 * Plays the lobby on a relaunched save, with energy set on the top panel before each test. It then
 * clicks world tiles and gallery buttons and checks the popups that open, the energy spent and
 * which tile the builder opens. Tiles are addressed by their object names, and the builder counts
 * as open once _blockButtonContainer is found. Bought state and coordinates are read back from
 * GameLogic's GameModel for the current map.
 */
using System.Linq;
using Assets.Core.HyperEngine.Scripts.Meta;
using Assets.Scripts;
using Game.Scripts.Data;
using Game.Scripts.Model;
using Game.Scripts.UI.GameTopPanel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace ColorGarden.Tests
{
    /// <summary>
    /// Jobs 5 and 11: tile access from the world map and from the gallery, on a relaunched save
    /// (the tutorial tile (3, 2) is already bought).
    /// </summary>
    public class LobbyTests
    {
        /// <summary>
        /// The port this class passes to GameBoot.Start.
        /// </summary>
        private const int Port = 5691;

        private static GameModel Model => GameLogic.instance.GameModel;

        private static int Energy => GameManager.instance.GetBlockEnergy().Amount;

        private static void Lobby(int energy)
        {
            string save = GameBoot.NewSave();
            GameBoot.Start(save, port: Port);
            // The second start on the same save is a relaunch, past the first launch.
            GameBoot.Start(save, port: Port);
            // Sets the amount each test starts with, replacing what the save holds.
            TopPanelView.instance.UpdateEnergyAmount(energy, BlockEnergyType.Package, "test");
        }

        private static void Click(string name)
        {
            // World tiles take pointer clicks and carry no Button, so the handler is called
            // directly with null event data.
            GameBoot.Find(name).GetComponent<IPointerClickHandler>().OnPointerClick(null);
            EngineLoop.Run(0.2f);
        }

        private static void Close(string view, string button = "_closeButton")
        {
            // The button is looked up under the view because several popups have a _closeButton.
            GameBoot.Find(view).transform.Find(button).GetComponent<Button>().onClick.Invoke();
            EngineLoop.Run(0.2f);
        }

        private static bool Bought(int x, int y) => Model.GetTileState(Model.CurrentMapData.Name, x, y).IsBoughtByEnergy;

        [Fact]
        public void AffordableTileIsPaidThroughThePopupAndOpensTheBuilderAndABoughtOneIsFree()
        {
            Lobby(5);
            Click("WorldTile[2,0]");
            // Tile (2, 0) costs 3 energy, so 5 drops to 2 once paid.
            Assert.Equal("x3", GameBoot.Text("_energyCount"));
            GameBoot.Tap("_submitButton");
            GameBoot.Until(() => GameBoot.Find("_blockButtonContainer") != null);

            Assert.Equal(2, Energy);
            Assert.True(Bought(2, 0));
            Assert.Equal((2, 0), (Model.CurrentLevelState.Coords.x, Model.CurrentLevelState.Coords.y));

            // The back view's button has no name to find, so it is taken from the view's children.
            GameBoot.Find("TileBackButtonView").GetComponentInChildren<Button>().onClick.Invoke();
            GameBoot.Until(() => GameBoot.Find("WorldTile[2,0]") != null);
            Click("WorldTile[2,0]");
            GameBoot.Until(() => GameBoot.Find("_blockButtonContainer") != null);
            // Entering a bought tile opens no spend popup and costs nothing, so energy stays at 2.
            Assert.Null(GameBoot.Find("SpentEnergyForColorTilePopup"));
            Assert.Equal(2, Energy);
        }

        [Fact]
        public void ShortOfEnergyTheOutOfEnergyPopupOpensAndClosingThePopupSpendsNothing()
        {
            Lobby(2);
            Click("WorldTile[2,1]");
            // Closing the spend popup for (2, 1) spends nothing, which the last assertions check.
            Close("SpentEnergyForColorTilePopup");
            Assert.Null(GameBoot.Find("SpentEnergyForColorTilePopup"));

            Click("WorldTile[2,0]");
            // With 2 energy against a price of 3, submitting opens OutOfEnergyPopup and the world
            // map stays.
            GameBoot.Tap("_submitButton");

            Assert.NotNull(GameBoot.Find("OutOfEnergyPopup"));
            Assert.NotNull(GameBoot.Find("WorldTile[2,0]"));
            Assert.Equal(2, Energy);
            Assert.False(Bought(2, 0) || Bought(2, 1));
        }

        [Fact]
        public void VipTileAsksForTheVipPopupUntilSubscribingReloadsTheLobby()
        {
            Lobby(5);
            // Tile (0, 2) needs the subscription, so the VIP popup opens instead of the spend
            // popup.
            Click("WorldTile[0,2]");
            Assert.NotNull(GameBoot.Find("VipPopup"));
            Assert.Null(GameBoot.Find("SpentEnergyForColorTilePopup"));
            Close("VipPopup");

            GameManager.instance.SetSubscription(true);
            // The subscription is processed over frames; once processing ends and the tile is
            // found again, the lobby has reloaded.
            GameBoot.Until(() => !Model.UserProgression.IsSubscribeProcessing && GameBoot.Find("WorldTile[0,2]") != null);
            Click("WorldTile[0,2]");
            Assert.Equal("x3", GameBoot.Text("_energyCount"));
        }

        [Fact]
        public void GalleryListsTilesByStarsWithLockAndPriceAndSelectingOneGoesToIt()
        {
            Lobby(5);
            // Two tiles are given stars so the gallery order can be checked: 2 stars first, then
            // 1, then the tiles without stars.
            foreach (var (x, y, stars) in new[] { (1, 0, 1), (2, 2, 2) })
            {
                TileState state = Model.GetTileState(Model.CurrentMapData.Name, x, y);
                state.EarnedStars = stars;
                Model.SaveTile(state);
            }

            GameBoot.Tap("_collectionButton");
            Transform grid = GameBoot.Find("_gridContainer").transform;
            // The grid fills over frames, so the test waits for all twelve buttons before reading
            // them.
            GameBoot.Until(() => grid.childCount == 12);
            LevelButton[] buttons = grid.GetComponentsInChildren<LevelButton>();
            // While the gallery is open, the world map's _tileContainer is not active.
            Assert.Null(GameBoot.Find("_tileContainer"));
            // Sorted by stars, most first; the tiles without stars follow in the order listed
            // here.
            Assert.Equal(new[] { "(2, 2)", "(1, 0)", "(0, 0)", "(0, 1)", "(0, 2)", "(1, 1)" },
                buttons.Take(6).Select(b => b.Coords.ToString()));
            Assert.Equal(2, buttons[0].GetComponentsInChildren<StarView>()
                .Count(s => s.transform.Find("_activeStar").GetComponent<Image>().enabled));
            TileState third = Model.GetTileState(Model.CurrentMapData.Name, 0, 0);
            // The recommended star count is computed by the model for tile (0, 0), the third
            // button.
            int recommended = Model.GetRecommendedStarsAmountForLevel(Model.CurrentMapData._tiles[0, 0], third);
            Assert.Equal(recommended, buttons[2].GetComponentsInChildren<StarView>()
                .Count(s => s.transform.Find("_recommendedStar").GetComponent<Image>().enabled));
            // The fifth button is (0, 2), the VIP tile, and it is shown locked.
            Assert.True(buttons[4].transform.Find("_lock").gameObject.activeSelf);
            Assert.Equal("x1", buttons[2].transform.Find("_priceLabel").GetComponent<TMPro.TMP_Text>().text);
            Assert.False(buttons[11].transform.Find("_priceLabel").gameObject.activeSelf);

            // Selecting the locked tile asks for the VIP popup, as clicking it on the map does.
            buttons[4].GetComponentInChildren<Button>().onClick.Invoke();
            EngineLoop.Run(0.2f);
            Assert.NotNull(GameBoot.Find("VipPopup"));
            Close("VipPopup");
            // The gallery's close button sits under its _panel child.
            Close("GalleryUI", "_panel/_closeButton");
            Assert.NotNull(GameBoot.Find("_tileContainer"));
            Assert.Null(GameBoot.Find("_gridContainer"));

            GameBoot.Tap("_collectionButton");
            GameBoot.Until(() => grid.childCount == 12);
            buttons = grid.GetComponentsInChildren<LevelButton>();
            // Selecting (0, 0) at a price of 1 takes energy from 5 to 4 and opens the builder on
            // that tile.
            buttons[2].GetComponentInChildren<Button>().onClick.Invoke();
            GameBoot.Until(() => GameBoot.Find("_blockButtonContainer") != null);
            Assert.Equal(4, Energy);
            Assert.Equal((0, 0), (Model.CurrentLevelState.Coords.x, Model.CurrentLevelState.Coords.y));
            Assert.Null(GameBoot.Find("_gridContainer"));
        }
    }
}

/*
 * Drives the tile builder through real click handlers. A test boots a save to the lobby, opens a
 * world tile, taps selector buttons and blocks, and checks block views, the model's level state,
 * stars, coin spend and popups. Blocks are found by names of the form "Block:[x,y,z]", where y is
 * the layer, and selector buttons by index under the button container. OpenWithLayersDone writes
 * progress straight into the model before loading a tile, so a test can start at the decoration
 * layer with a chosen number of coins.
 */
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using ColorGarden.TileBuilder;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Model;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace ColorGarden.Tests
{
    /// <summary>
    /// Colouring a tile: block selector, colouring, layers, stars, decoration cost, back to the lobby.
    /// Tile (0,0) of the first world: layer 0 grass x3 and sand, layer 1 bush x2, layer 2 flower x2 (cost 50).
    /// </summary>
    public class TileBuilderTests
    {
        private const int Port = 5372;

        /// <summary>
        /// Reads the running game's live model, so every access sees the current state.
        /// </summary>
        private static GameModel Model => GameLogic.instance.GameModel;

        [Fact]
        public void ColouringLayersGrantsStarsAndTheProgressIsKeptAfterGoingBack()
        {
            string save = GameBoot.NewSave();
            GameBoot.Start(save, port: Port);
            GameBoot.Start(save, port: Port);
            Click(GameBoot.Find("WorldTile[0,0]"));
            // Confirms the tile popup, after which the blocks are built, so the wait polls until a
            // block object exists.
            GameBoot.Tap("_submitButton");
            GameBoot.Until(() => GameBoot.Find("Block:[1,0,0]") != null);
            // A layer without decoration cost shows no price label.
            Assert.Null(GameBoot.Find("_priceLabel"));
            var container = (RectTransform) GameBoot.Find("_blockButtonContainer").transform;
            // Remembers where the first build put the buttons, to compare with the rebuild for the
            // next layer.
            float builtX = container.anchoredPosition.x;

            Click(SelectorButton(0));
            Click(GameBoot.Find("Block:[1,0,0]"));
            Assert.True(Block("Block:[1,0,0]").IsColored);
            Assert.True(Model.CurrentLevelState.ContainsBlock(new Vector3Int(1, 0, 0)));
            // With only one of its blocks coloured, the block type is not yet complete.
            Assert.False(BlockManager.instance.IsCompletedBlock(1, 0));
            Click(GameBoot.Find("Block:[0,0,0]"));
            Click(GameBoot.Find("Block:[1,0,1]"));
            // Three coloured blocks complete button 0 while button 1 stays open, and layer 1 is
            // not built before layer 0 is finished.
            Assert.True(SelectorButton(0).GetComponent<BlockButton>().IsCompleted);
            Assert.False(SelectorButton(1).GetComponent<BlockButton>().IsCompleted);
            Assert.Null(GameBoot.Find("Block:[0,1,0]"));

            Click(SelectorButton(1));
            Click(GameBoot.Find("Block:[0,0,1]"));
            // Finishing the last layer-0 block builds layer 1 and a new set of selector buttons,
            // so the wait needs both.
            GameBoot.Until(() => GameBoot.Find("Block:[0,1,0]") != null && SelectorButton(0) != null);
            // One finished layer gives one earned star, shown in the label and stored with a
            // completed height of 1.
            Assert.Equal("1", GameBoot.Text("_starsText"));
            Assert.Equal(1, Model.CurrentLevelState.EarnedStars);
            Assert.Equal(1, Model.CurrentLevelState.CompletedHight);
            Assert.Equal(5, Model.CurrentLevelState.StarsHarvestingAmount);
            // The next layer's rebuild puts the buttons where the first build did.
            Assert.Equal(builtX, container.anchoredPosition.x);
            Click(SelectorButton(0));
            Click(GameBoot.Find("Block:[0,1,0]"));

            // The back button is invoked directly, and the lobby counts as reached when the world
            // title exists again.
            GameBoot.Find("TileBackButtonView").GetComponentInChildren<Button>().onClick.Invoke();
            GameBoot.Until(() => GameBoot.Find("_worldTitle") != null);
            Assert.Null(GameBoot.Find("Block:[1,0,0]"));

            // A further start on the same save shows the progress was saved. The star and the
            // three coloured blocks come back, and the untouched layer-1 block stays uncoloured.
            GameBoot.Start(save, port: Port);
            Assert.Equal("1", GameBoot.Text("_starsText"));
            Click(GameBoot.Find("WorldTile[0,0]"));
            GameBoot.Until(() => GameBoot.Find("Block:[1,1,1]") != null);
            Assert.True(new[] { "Block:[1,0,0]", "Block:[0,0,1]", "Block:[0,1,0]" }.All(name => Block(name).IsColored));
            Assert.False(Block("Block:[1,1,1]").IsColored);
        }

        [Fact]
        public void DecorationBlockCostsCoinsAndWithTooFewTheOutOfCoinsPopupShows()
        {
            // Starts with layers 0 and 1 done and 60 coins, enough for one 50-coin flower but not
            // two.
            OpenWithLayersDone(new Vector2Int(0, 0), 60);
            Assert.Equal("50", GameBoot.Text("_priceLabel"));

            Click(SelectorButton(0));
            Click(GameBoot.Find("Block:[0,2,0]"));
            Assert.True(Block("Block:[0,2,0]").IsColored);
            // 60 − 50 leaves 10 coins, and the 50 spent are recorded in the level state.
            Assert.Equal(10, GameManager.instance.GetPaidCoinsAmount());
            Assert.Equal(50, Model.CurrentLevelState.CoinsSpent);

            // The second flower also costs 50 with only 10 left. It stays uncoloured, the coins
            // are unchanged, and the out-of-coins popup opens.
            Click(GameBoot.Find("Block:[1,2,1]"));
            Assert.False(Block("Block:[1,2,1]").IsColored);
            Assert.Equal(10, GameManager.instance.GetPaidCoinsAmount());
            Assert.NotNull(GameBoot.Find("OutOfCoinsPopup"));
        }

        /// <summary>
        /// A block id missing from the blocks library (the sand of layer 0) is built and listed as grass (id 1).
        /// </summary>
        [Fact]
        public void UnknownBlockIdIsBuiltAsGrass()
        {
            string save = GameBoot.NewSave();
            GameBoot.Start(save, port: Port);
            GameBoot.Start(save, port: Port);
            // Changes the id in the model's tile data before the tile is opened, so the builder
            // reads the changed id.
            Model.GetCurrentTileData(0, 0)._blocks[0, 0, 1].Id = 99;
            Click(GameBoot.Find("WorldTile[0,0]"));
            GameBoot.Tap("_submitButton");
            GameBoot.Until(() => GameBoot.Find("Block:[0,0,1]") != null);
            Assert.Equal(1, Block("Block:[0,0,1]").Id);
            // A single selector button remains, because the changed block is grouped with the
            // grass under id 1.
            Assert.Equal(1, GameBoot.Find("_blockButtonContainer").transform.childCount);
        }

        /// <summary>
        /// Subscribing from that popup inside the tile, where no lobby listens, is finished by the
        /// next lobby.
        /// </summary>
        [Fact]
        public void PremiumBlockWithoutVipOpensTheVipPopupAndIsNotSelected()
        {
            // Opens the VIP tile (0,2) with plenty of coins, so cost plays no part.
            OpenWithLayersDone(new Vector2Int(0, 2), 500);

            Click(SelectorButton(1));
            Assert.NotNull(GameBoot.Find("VipPopup"));
            // The tap opens the popup but leaves the button unselected, and block [1,2,1] is
            // absent.
            Assert.False(SelectorButton(1).GetComponent<BlockButton>().IsSelected);
            Assert.Null(GameBoot.Find("Block:[1,2,1]"));

            UnitySendMessage.Send("VipPopup", "success", "monthly");
            EngineLoop.Run(0.2f);
            // The subscription is set at once, but the processing flag is checked only after
            // returning to the lobby.
            Assert.True(Model.UserProgression.IsSubscribed);
            GameBoot.Find("TileBackButtonView").GetComponentInChildren<Button>().onClick.Invoke();
            GameBoot.Until(() => GameBoot.Find("_worldTitle") != null);
            Assert.False(Model.UserProgression.IsSubscribeProcessing);
        }

        /// <summary>
        /// Relaunches to the lobby with layers 0 and 1 of the tile coloured and the given coins, and opens it.
        /// </summary>
        private static void OpenWithLayersDone(Vector2Int coords, double coins)
        {
            string save = GameBoot.NewSave();
            GameBoot.Start(save, port: Port);
            GameBoot.Start(save, port: Port);
            var state = Model.GetTileStateInCurrentMap(coords);
            var tile = Model.GetCurrentTileData(coords);
            // Marks every block of layers 0 and 1 as coloured in the tile's state. Positions whose
            // id is 0 are skipped.
            for (int y = 0; y < 2; y++)
            {
                for (int x = 0; x < tile.Width; x++)
                {
                    for (int z = 0; z < tile.Depth; z++)
                    {
                        if (tile._blocks[x, y, z].Id != 0)
                        {
                            state.AddBlock(new Vector3Int(x, y, z));
                        }
                    }
                }
            }
            // Two finished layers, so both the completed height and the earned stars are 2.
            state.CompletedHight = state.EarnedStars = 2;
            GameManager.instance.UpdateCoinsAmount(coins);
            // Loads the tile directly, without the lobby tap or the confirmation, then waits for
            // the builder's first selector button.
            GameLogic.instance.LoadTile(coords);
            GameBoot.Until(() => SelectorButton(0) != null);
        }

        private static GameObject SelectorButton(int index)
        {
            // Returns null instead of throwing while the container or the button doesn't exist
            // yet, so Until can poll with it.
            Transform container = GameBoot.Find("_blockButtonContainer")?.transform;
            return container != null && container.childCount > index ? container.GetChild(index).gameObject : null;
        }

        /// <summary>
        /// A pop-up disabled while it grows grows to its full scale when enabled again; a panel that
        /// moves by anchored position starts at its off-screen position, its pivot untouched.
        /// </summary>
        [Fact]
        public void AppearancesReachTheirFullScaleAndStartOffScreen()
        {
            // Booting the game supplies the engine loop that the appearance components run on.
            GameBoot.Start(GameBoot.NewSave(), port: Port);
            var popup = new GameObject("Popup");
            popup.transform.localScale = new Vector3(2f, 2f, 2f);
            popup.AddComponent<ScaleAppearance>();
            // Lets the grow animation start, then disables and re-enables the popup in mid-growth.
            EngineLoop.Run(0.1f);
            popup.SetActive(false);
            popup.SetActive(true);
            // After a second of frames the popup must be back at the 2x scale it had before the
            // component was added.
            EngineLoop.Run(1f);
            Assert.Equal(new Vector3(2f, 2f, 2f), popup.transform.localScale);

            var panel = new GameObject("Panel");
            panel.SetActive(false);
            var rect = (RectTransform) panel.transform;
            rect.anchoredPosition = new Vector2(0f, 100f);
            var appearance = panel.AddComponent<UIAppearance>();
            // The private fields are set through reflection to make the panel move by anchored
            // position with an off-screen target. The names given must match the component's
            // fields.
            typeof(UIAppearance).GetField("_moveOnRect", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(appearance, true);
            typeof(UIAppearance).GetField("_pivotOffScreen", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(appearance, new Vector2(0f, -900f));
            panel.SetActive(true);
            // On enable the panel jumps to the off-screen position (0,-900), and the pivot stays
            // at the default centre.
            Assert.Equal((new Vector2(0.5f, 0.5f), new Vector2(0f, -900f)), (rect.pivot, rect.anchoredPosition));
            appearance.Show(true, false);
            // Showing returns the panel to the anchored position it had before the component was
            // added.
            Assert.Equal(new Vector2(0f, 100f), rect.anchoredPosition);
        }

        private static TileBlockView Block(string name)
        {
            return GameBoot.Find(name).GetComponent<TileBlockView>();
        }

        /// <summary>
        /// Taps an object's click handlers as the player does.
        /// </summary>
        private static void Click(GameObject target)
        {
            // Calls every click handler on the object, as a real tap reaches all of them, then
            // runs 0.2 s so their effects land.
            foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>())
            {
                handler.OnPointerClick(new PointerEventData(EventSystem.current));
            }
            EngineLoop.Run(0.2f);
        }
    }
}

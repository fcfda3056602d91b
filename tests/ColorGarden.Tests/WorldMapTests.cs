/*
 * Checks the lobby's world map and the level-data tools against the shipped resources. The map
 * tests relaunch a fresh save to reach the lobby on the first world. They then drive the
 * navigation buttons, the panner, touch input and popups, and read results from named scene
 * objects and the game model. The tool tests skip the game: they reset the engine loop, load the
 * blocks library and map JSON from Resources, and call the renderer, the editor data types and the
 * JSON block-count builder directly. The progress tests check what later starts read back from the
 * same save.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Game.BELBEREL_Engine.LevelEditor2.Scripts;
using Assets.Game.BELBEREL_Engine.LevelEditor2.Scripts.Data;
using Assets.Game.BELBEREL_Engine.LevelEditor2.Scripts.Types;
using Assets.Game.Scripts.Data;
using Assets.Scripts;
using ColorGarden.JsonBuilder;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.EtoE2Migration;
using Game.Scripts.Game.CustomViews;
using JellyTools.Utils;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace ColorGarden.Tests
{
    /// <summary>
    /// Jobs 3, 4 and 16: local progress, the world map with its navigation and lock, the level data tools.
    /// </summary>
    public class WorldMapTests
    {
        private const int Port = 5561;

        private static Game.Scripts.Model.GameModel Model => GameLogic.instance.GameModel;

        /// <summary>
        /// The second start on the same save skips the terms and opens the lobby. The save path is
        /// returned for tests that need it.
        /// </summary>
        private static string Relaunch()
        {
            string save = GameBoot.NewSave();
            GameBoot.Start(save, port: Port);
            GameBoot.Start(save, port: Port);
            return save;
        }

        private static void Press(string view, string button)
        {
            // Looks for the button only among the view's direct children, clicks it and runs 0.3 s
            // so its transition finishes.
            GameBoot.Find(view).transform.Find(button).GetComponent<Button>().onClick.Invoke();
            EngineLoop.Run(0.3f);
        }

        [Fact]
        public void WorldMapIsLaidOutFromTheDataAndNavigatesBothWaysStoppingAtTheEnds()
        {
            Relaunch();
            // Isometric placement of tile (1,0) on the 4x3 map, and the VIP lock only on the VIP tile (0,2).
            Assert.Equal(new Vector3(-307f, 178f, 0f), GameBoot.Find("WorldTile[1,0]").transform.localPosition);
            Assert.True(GameBoot.Find("WorldTile[0,2]").transform.Find("_vipLock").gameObject.activeSelf);
            Assert.False(GameBoot.Find("WorldTile[0,1]").transform.Find("_vipLock").gameObject.activeSelf);
            // Colours one block of tile (1,0) in the model only. The tile image picks it up when
            // the map is laid out again after navigating.
            Model.GetTileStateInCurrentMap(new Vector2Int(1, 0)).AddBlock(new Vector3Int(0, 0, 0));

            // Left from the first world stays on Garden, because navigation stops at each end.
            GameBoot.Tap("_leftNavButton");
            Assert.Equal("Garden", GameBoot.Text("_worldTitle"));
            GameBoot.Tap("_rightNavButton");
            Assert.Equal("Farm", GameBoot.Text("_worldTitle"));
            // The title shown comes from the map whose data name is "2_Farm".
            Assert.Equal("2_Farm", Model.CurrentMapData.Name);
            // Farm's VIP tile is (1,1); Garden's (0,2) is not VIP there.
            Assert.True(GameBoot.Find("WorldTile[1,1]").transform.Find("_vipLock").gameObject.activeSelf);
            Assert.False(GameBoot.Find("WorldTile[0,2]").transform.Find("_vipLock").gameObject.activeSelf);
            // Right from the last world stays on Farm.
            GameBoot.Tap("_rightNavButton");
            Assert.Equal("Farm", GameBoot.Text("_worldTitle"));
            GameBoot.Tap("_leftNavButton");
            Assert.Equal("Garden", GameBoot.Text("_worldTitle"));
            // Returning to Garden records its map as the last one played.
            Assert.Equal("1_OutDoor", Model.UserProgression.LastMapPlayed);
            // Laid out again, the tile's image draws its coloured block with the "off" material, the rest in grey.
            var image = (RenderTexture) GameBoot.Find("WorldTile[1,0]").GetComponent<TileView>().tileTexture.texture;
            // The tile image keeps a record of its draws. Only the one coloured block uses the
            // "off" material, and every other draw uses the grey one.
            Assert.Equal(new[] { "GrayScaleOff", "GrayScaleOn" }, image.Draws.Select(d => d.Material.name).Distinct().OrderBy(n => n));
            Assert.Single(image.Draws, d => d.Material.name == "GrayScaleOff");

            // Drag within the 1400 limit, pinch to the 2x scale cap, and the reset button.
            Transform map = GameBoot.Find("_tileContainer").transform;
            // Two 1000-unit pans would reach 2000, but the map clamps at 1400.
            Panner.instance.Pan(new Vector2(1000f, 0f));
            Panner.instance.Pan(new Vector2(1000f, 0f));
            Assert.Equal(new Vector3(1400f, 0f, 0f), map.localPosition);
            // Two touches moving apart act as a pinch. One frame is run, then the touches are
            // cleared so they don't carry into later frames.
            Input.Touches.Add(new Touch { position = Vector2.zero, deltaPosition = new Vector2(-10f, 0f) });
            Input.Touches.Add(new Touch { position = new Vector2(100f, 0f), deltaPosition = new Vector2(10f, 0f) });
            EngineLoop.Run(0.1f);
            Input.Touches.Clear();
            Assert.Equal(2f, GameBoot.Find("Canvas").GetComponent<Canvas>().scaleFactor);
            Press("resetPositionInteractiveButton", "_button");
            // The reset is animated, so a second of frames is run before the map is back at the
            // origin.
            EngineLoop.Run(1f);
            Assert.Equal(Vector3.zero, map.localPosition);

            // A narrower world keeps no tiles of the columns it lacks.
            GameBoot.Tap("_rightNavButton");
            // Narrows Farm's data to 3 columns, then leaves and re-enters so the map is laid out
            // again. Column 3 from the 4-wide layout must be removed, and column 2 kept.
            Model.CurrentMapData.Width = 3;
            GameBoot.Tap("_leftNavButton");
            GameBoot.Tap("_rightNavButton");
            Assert.Null(GameBoot.Find("WorldTile[3,0]"));
            Assert.NotNull(GameBoot.Find("WorldTile[2,0]"));
            GameBoot.Tap("_leftNavButton");

            // Shown again, the reset button sits where it was first shown, no higher.
            var reset = GameBoot.Find("resetPositionInteractiveButton").GetComponent<InteractiveButton>();
            // Shown, hidden and shown again, the button must end up where it was the first time.
            reset.SetActive(true);
            Vector3 shown = reset.transform.localPosition;
            reset.SetActive(false);
            reset.SetActive(true);
            Assert.Equal(shown, reset.transform.localPosition);

            // A tile opened while the reset still runs can still be dragged.
            Press("resetPositionInteractiveButton", "_button");
            // The tile's handler is called with null event data, which this click must tolerate.
            GameBoot.Find("WorldTile[3,2]").GetComponent<IPointerClickHandler>().OnPointerClick(null);
            GameBoot.Until(() => GameBoot.Find("_blockButtonContainer") != null);
            // The drag moves the map to (10,0,0), so the unfinished reset does not keep overriding
            // the position.
            Panner.instance.OnDrag(new PointerEventData(null) { delta = new Vector2(10f, 0f) });
            Assert.Equal(new Vector3(10f, 0f, 0f), map.localPosition);
        }

        /// <summary>
        /// Baking every block of the library when no used ids are given, drawing only the image
        /// variants that loaded (grass gets nine missing ones), and a map image at half scale.
        /// </summary>
        [Fact]
        public void BlockImagesBakeWithoutUsedIdsAndDrawLoadedVariantsAtAnyScale()
        {
            // No game boot here: the engine loop is reset and the library is parsed straight from
            // its JSON resource.
            EngineLoop.Reset();
            var lib = ScriptableObject.CreateInstance<BlocksLib>();
            lib.FromJson = Resources.Load<TextAsset>("BlocksLib");
            lib.DeserializeFromJson();
            // Adds nine image paths that don't load to grass (id 1), and drawing must skip them
            // instead of producing draws without a texture.
            lib.BlockList.Single(b => b.Id == 1).ImageFileNamesJSON.AddRange(Enumerable.Repeat("Tiles/Missing.png", 9));
            // Clears any earlier bake before baking with no used ids.
            TileRenderer.ClearBake();
            TileRenderer.BakeBlockTextures(null, null, lib.BlockList);
            var map = Resources.Load<TextAsset>("Maps/1_OutDoor").text.Deserialize<Assets.Game.BELBEREL_Engine.Scripts.Data.MapData>();

            // Draws tile (0,0) of Garden with an empty state, and every draw must have a texture.
            var tileDraws = TileRenderer.GenerateTileTexture(new TileState(), map.GetTile(0, 0)).Draws;
            Assert.Equal(6, tileDraws.Count);
            Assert.DoesNotContain(tileDraws, d => d.Texture == null);
            var draws = TileRenderer.GenerateMapTexture(map, out _).Draws;
            var halfDraws = TileRenderer.GenerateMapTexture(map, out _, 0.5f).Draws;
            Assert.DoesNotContain(draws, d => d.Texture == null);
            // Halving the scale halves each draw's vertical screen position, with the draws in the
            // same order.
            Assert.Equal(draws.Select(d => d.ScreenRect.y / 2), halfDraws.Select(d => d.ScreenRect.y));
        }

        [Fact]
        public void LockedWorldShowsTheStarsItNeedsAndUnlocksOnceWhenEnoughAreCollected()
        {
            Relaunch();
            // With two stars against the three Farm needs, its lock shows the required amount and
            // no unlock popup appears.
            Model.UserProgression.StarsCollected = 2;
            GameBoot.Tap("_rightNavButton");
            Assert.Equal("3", GameBoot.Text("_starsAmount"));
            Assert.NotNull(GameBoot.Find("_lockMapView"));
            Assert.Null(GameBoot.Find("MapUnlockAnimatedPopup"));

            // With three stars, re-entering Farm removes the lock, shows the unlock popup and
            // stores the unlock in the world state.
            Model.UserProgression.StarsCollected = 3;
            GameBoot.Tap("_leftNavButton");
            GameBoot.Tap("_rightNavButton");
            Assert.Null(GameBoot.Find("_lockMapView"));
            Assert.Equal("3", GameBoot.Text("_starsAmountLabel"));
            Assert.True(Model.UserProgression.WorldsPersistence.GetWorldState("2_Farm").IsMapUnlocked);
            // Submitting the animated popup leads to the unlock popup naming the world, and
            // submitting that closes it.
            Press("MapUnlockAnimatedPopup", "_submitButton");
            GameBoot.Until(() => GameBoot.Find("MapUnlockPopup") != null);
            Assert.Equal("Farm", GameBoot.Text("_worldNameLabel"));
            Press("MapUnlockPopup", "_submitButton");
            Assert.Null(GameBoot.Find("MapUnlockPopup"));

            // Re-entering once more shows neither popup nor lock, so the unlock happens only once.
            GameBoot.Tap("_leftNavButton");
            GameBoot.Tap("_rightNavButton");
            Assert.Null(GameBoot.Find("MapUnlockAnimatedPopup"));
            Assert.Null(GameBoot.Find("_lockMapView"));
        }

        [Fact]
        public void ProgressIsSavedAndLoadedAgainOnTheNextLaunch()
        {
            string save = GameBoot.NewSave();
            GameBoot.Start(save, port: Port);
            // The first start on a new save is the first launch, and Farm is still locked.
            Assert.True(PlayerProgression.FirstLaunch);
            Assert.False(Model.UserProgression.WorldsPersistence.GetWorldState("2_Farm").IsMapUnlocked);

            GameBoot.Start(save, port: Port);
            Assert.False(PlayerProgression.FirstLaunch);
            // On the second start, tile (3,2) of Garden is marked as bought by energy and Farm
            // needs 3 stars.
            Assert.True(Model.GetTileState("1_OutDoor", 3, 2).IsBoughtByEnergy);
            Assert.Equal(3, Model.UserProgression.WorldsPersistence.GetWorldState("2_Farm").RequiredStars);
            GameBoot.Tap("_rightNavButton");
            // Moves to Farm and saves explicitly, so the third start must open on Farm.
            Model.SaveUserData();

            GameBoot.Start(save, port: Port);
            Assert.Equal("Farm", GameBoot.Text("_worldTitle"));
        }

        [Fact]
        public void TileStatesAreKeptUnderTheirKeysAndRecommendStarsByCoins()
        {
            Relaunch();
            TileState state = Model.GetTileState("2_Farm", 1, 2);
            // One state object is stored under the key "map,x,y" and reached through both
            // overloads. Its ToString produces that same key.
            Assert.Same(state, Model.UserProgression.TilesPersistency.GetTileState("2_Farm,1,2"));
            Assert.Same(state, Model.GetTileState("2_Farm", new Vector2Int(1, 2)));
            Assert.Equal(state.ToString(), TileState.ToStringKey("2_Farm", new Vector2(1, 2)));

            // Garden's tile (0,0) has two decoration blocks at 50 coins each.
            var tile = Model.GetTileMapData("1_OutDoor", 0, 0);
            var tileState = Model.GetTileState("1_OutDoor", 0, 0);
            var coins = Model.UserProgression.GameWealth.PaidCoins;
            // Garden's tile (0,0) has two 50-coin decoration blocks. With 101 coins it recommends
            // 2 stars, and with exactly 100 only 1.
            coins.Amount = 101;
            Assert.Equal(2, Model.GetRecommendedStarsAmountForLevel(tile, tileState));
            coins.Amount = 100;
            Assert.Equal(1, Model.GetRecommendedStarsAmountForLevel(tile, tileState));
            tileState.CompletedHight = 2;
            // With completed height 2 the recommendation drops to 0, and one drawn layer-2 block
            // raises it to 3.
            Assert.Equal(0, Model.GetRecommendedStarsAmountForLevel(tile, tileState));
            tileState.BlocksAlreadyDrawn.Add(new Coords3D { x = 0, y = 2, z = 0 });
            Assert.Equal(3, Model.GetRecommendedStarsAmountForLevel(tile, tileState));
        }

        [Fact]
        public void LevelDataToolsRunOnTheShippedData()
        {
            EngineLoop.Reset();
            var lib = ScriptableObject.CreateInstance<BlocksLib>();
            lib.FromJson = Resources.Load<TextAsset>("BlocksLib");
            lib.DeserializeFromJson();
            // The shipped library in its stored order, where Fountain is the VIP block.
            Assert.Equal(new[] { "Grass", "Sand", "Bush", "House", "Flower", "Fountain" }, lib.BlockList.Select(b => b.Name));
            Assert.True(lib.BlockList.Single(b => b.Name == "Fountain").IsVIP);

            var container = lib.FromJson.text.Deserialize<BlocksMetaDataContainer>();
            Assert.Equal(new[] { 3, 5 }, container.GetAllBlocksByCategory(BlockCategoryType.Plants).Select(b => b.Id).OrderBy(i => i));
            Assert.Equal("Tiles/House.png", container.GetBlockById(4).ImageFileNames.Single());
            BlockMetaData added = container.CreateNewBlockMetaData();
            // A new block takes id 7, after the six shipped blocks.
            Assert.Equal(7, added.Id);
            Assert.True(container.IsTileNameInUse("Grass", null));
            // The block passed in is left out of the check, so a block's own name does not count
            // as in use.
            Assert.False(container.IsTileNameInUse("Grass", container.GetBlockById(1)));

            string mapJson = Resources.Load<TextAsset>("Maps/1_OutDoor").text;
            var editorMap = mapJson.Deserialize<MapData>();
            // Block coordinate (7,5) resolves to the tile that contains it, whose block at (0,2,0)
            // has id 5.
            Assert.Equal(5, editorMap.GetTileByBlockCoordinate(7, 5).GetBlockId(0, 2, 0));
            var generated = MapData.GenerateNewMap("New", 2, 3, 2, 2, 3).Serialize().Deserialize<MapData>();
            // After a round trip through serialization, the column at (1,·,1) of tile (1,2) holds
            // id 1 at y 0 and 0 at y 1 and 2.
            Assert.Equal(new[] { 1, 0, 0 }, Enumerable.Range(0, 3).Select(y => generated.GetTile(1, 2).GetBlockId(1, y, 1)));

            var builder = new GameObject("Builder").AddComponent<JsonBlocksBuilder>();
            builder._mapToBuild = Resources.Load<TextAsset>("Maps/1_OutDoor");
            builder._blocksLib = lib;
            // The builder prints to the console. Output is captured and the console restored in
            // finally, so an exception in Do doesn't leave it redirected.
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                builder.Do();
            }
            finally
            {
                Console.SetOut(console);
            }
            // Only the last printed line is parsed, as the JSON object with the block counts.
            JObject counts = JObject.Parse(output.ToString().Trim().Split('\n').Last());
            Assert.Equal(36, (int)counts["AllBlocksForMap1"][0]["Blocks"]["Grass"]);
            Assert.Equal(6, (int)counts["AllBlocksForMap1"][1]["Blocks"]["House"]);
            Assert.Equal(23, (int)counts["AllBlocksForMap1"][2]["Blocks"]["Flower"]);
            // AllLevelsBlocks has 12 entries, one per tile of the 4x3 map.
            Assert.Equal(12, counts["AllLevelsBlocks"].Count());
            Assert.Equal(1, (int)counts["AllLevelsBlocks"][5][1]["Blocks"]["House"]);
        }
    }
}

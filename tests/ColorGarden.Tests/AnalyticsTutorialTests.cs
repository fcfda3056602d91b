/*
 * Boots the game against an in-process game server and reads back what its analytics collector
 * received. It checks the first-launch tutorial, the order and numbering of events in a relaunched
 * session, session start and end around pauses, and the hint pulse. The static constructor starts
 * the server and waits until it answers. Events then fetches the whole collector and keeps only
 * this install's events, because the server's event list is static and holds events from every
 * install started in this process. Click and Press trigger the UI the way a tap would and then let
 * 0.2 s of frames run, while GameBoot.Until waits on conditions that take longer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Assets.Scripts;
using ColorGarden.TileBuilder;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Model;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace ColorGarden.Tests
{
    /// <summary>
    /// Jobs 15 and 17: analytics events reaching the game server's collector, and the first-launch
    /// tutorial on tile (3, 2).
    /// </summary>
    public class AnalyticsTutorialTests
    {
        private const int Port = 5619;
        private static readonly HttpClient Http = new HttpClient();

        static AnalyticsTutorialTests()
        {
            // Task.Run starts the server on the thread pool, and the spin below polls the events
            // route for up to 5 s. A faulted GET means nothing is listening yet, and any HTTP
            // answer ends the wait.
            Task.Run(() => GameServer.Program.Main(new[] { Port.ToString() }));
            SpinWait.SpinUntil(() => Http.GetAsync($"http://127.0.0.1:{Port}/events").ContinueWith(t => !t.IsFaulted).Result, 5000);
        }

        private static GameModel Model => GameLogic.instance.GameModel;

        /// <summary>
        /// The events the collector holds from this install, in the order received.
        /// </summary>
        private static List<JToken> Events()
        {
            // Filters by AppsFlyer id, so events from other tests' installs in the shared
            // collector are left out.
            string install = AppsFlyer.getAppsFlyerId();
            return JArray.Parse(Http.GetStringAsync($"http://127.0.0.1:{Port}/events").Result)
                .Where(e => (string) e["properties"]["AppsflyerID"] == install).ToList();
        }

        private static void Click(string name)
        {
            // Calls the click handler directly with null event data, so this only works on
            // handlers that do not read the event.
            GameBoot.Find(name).GetComponent<IPointerClickHandler>().OnPointerClick(null);
            EngineLoop.Run(0.2f);
        }

        private static void Press(string view, string button)
        {
            // Finds the named child under the view and fires its onClick, just as a tap on that
            // button would.
            GameBoot.Find(view).transform.Find(button).GetComponent<Button>().onClick.Invoke();
            EngineLoop.Run(0.2f);
        }

        [Fact]
        public void FirstLaunchTutorialGuidesTheFirstLayerReportsItsEndAndALaterLaunchSkipsIt()
        {
            string save = GameBoot.NewSave();
            GameBoot.Start(save, port: Port);
            Assert.True(Tutorial.instance.IsInTutorial);
            // The tutorial opens on tile (3, 2), already bought with energy, without any tap from
            // the player.
            Assert.Equal((3, 2), (Model.CurrentLevelState.Coords.x, Model.CurrentLevelState.Coords.y));
            Assert.True(Model.CurrentLevelState.IsBoughtByEnergy);

            Transform hand = Tutorial.instance.transform.Find("_tipHand");
            GameObject blocker = MainUI.instance.TutorialBlocker.gameObject;
            var selector = (IBlockSelectorTutorial) UnityEngine.Object.FindObjectOfType<BlockSelectorView>();
            bool left = false;
            // Runs until the first layer is complete. The inner break returns here after the tile
            // is reopened, so the guide is awaited again from the next unfinished block type.
            while (Model.CurrentLevelState.CompletedHight < 1)
            {
                // The hand points at the next block type's button and a tap on the blocked screen
                // presses it; then it points at each of its blocks to colour.
                var button = selector.GetTileButtons().First(b => !b.IsCompleted);
                // The screen blocker, the visible hand and the hand's position over the button
                // together show that the tutorial is waiting for this one tap.
                GameBoot.Until(() => blocker.activeSelf && hand.gameObject.activeSelf && hand.position == button.RectTransform.position);
                // The tap lands on the blocker's own button, which stands in for a tap on the
                // block type button under the hand.
                blocker.transform.Find("_button").GetComponent<Button>().onClick.Invoke();
                GameBoot.Until(() => button.IsSelected && !blocker.activeSelf);
                while (!button.IsCompleted)
                {
                    // Colours the highlighted blocks one at a time, each after the hand has moved
                    // onto it.
                    TileBlockView block = BlockManager.instance.GetHighlightedTiles().First(b => !b.IsColored);
                    GameBoot.Until(() => hand.gameObject.activeSelf && hand.position == block.transform.position);
                    block.OnPointerClick(null);
                    EngineLoop.Run(0.2f);
                    if (!left)
                    {
                        // Leaving the tile midway: on the reopened tile the tutorial guides again.
                        left = true;
                        Press("TileBackButtonView", "_button");
                        Assert.False(hand.gameObject.activeSelf);
                        Click("WorldTile[3,2]");
                        // Waiting for the block button container makes sure the tile view is open
                        // again before the outer loop looks for the hand.
                        GameBoot.Until(() => GameBoot.Find("_blockButtonContainer") != null);
                        break;
                    }
                }
            }

            Transform back = GameBoot.Find("TileBackButtonView").transform;
            // Once the layer is done, the hand points at the back button, and pressing it ends the
            // tutorial.
            GameBoot.Until(() => hand.gameObject.activeSelf && hand.position == back.position);
            Press("TileBackButtonView", "_button");
            GameBoot.Until(() => Events().Any(e => (string) e["event"] == "Tutorial_End"));
            Assert.False(Tutorial.instance.IsInTutorial);
            Assert.False(hand.gameObject.activeSelf);

            // A relaunch with the same save must skip the tutorial: the world screen shows, no
            // tile buttons exist and the blocker is off.
            GameBoot.Start(save, port: Port);
            Assert.False(Tutorial.instance.IsInTutorial);
            Assert.NotNull(GameBoot.Find("_worldTitle"));
            Assert.Empty(((IBlockSelectorTutorial) UnityEngine.Object.FindObjectOfType<BlockSelectorView>()).GetTileButtons());
            Assert.False(MainUI.instance.TutorialBlocker.gameObject.activeSelf);
        }

        /// <summary>
        /// A hint's pulse stops for good once clicked: re-enabled, or made again on a later launch,
        /// it stays still and keeps its scale when hidden.
        /// </summary>
        [Fact]
        public void ClickedHintPulseStopsForGood()
        {
            GameBoot.Start(GameBoot.NewSave(), port: Port);
            GameObject Hint()
            {
                var hint = new GameObject("Hint");
                // The component is added while the object is inactive, so UntilClicked is set
                // before the Breather is first enabled.
                hint.SetActive(false);
                hint.AddComponent<Button>();
                hint.AddComponent<Breather>().UntilClicked = true;
                hint.SetActive(true);
                // 0.3 s of frames lets the pulse move the scale away from one.
                EngineLoop.Run(0.3f);
                return hint;
            }

            GameObject first = Hint();
            Assert.NotEqual(Vector3.one, first.transform.localScale);
            first.GetComponent<Button>().onClick.Invoke();
            first.SetActive(false);
            // Disabling and enabling again after the click must not restart the pulse.
            first.SetActive(true);
            EngineLoop.Run(0.3f);
            Assert.Equal(Vector3.one, first.transform.localScale);

            GameObject later = Hint();
            // A hint made after one was clicked stays still from the start, so the clicked state
            // outlives the first object.
            Assert.Equal(Vector3.one, later.transform.localScale);
            later.SetActive(false);
            Assert.Equal(Vector3.one, later.transform.localScale);
        }

        /// <summary>
        /// Relaunched: a bought tile, its way back and the store reach the collector with this
        /// session's numbers in order (the IP is the one the first start in this process fetched).
        /// </summary>
        [Fact]
        public void LobbyActionsReachTheCollectorInOrderWithTheirNumbersAndPayloads()
        {
            string save = GameBoot.NewSave();
            GameBoot.Start(save, port: Port);
            // Starting the same save twice makes the second start session number 2, which the
            // filter below selects.
            GameBoot.Start(save, port: Port);
            int energy = GameManager.instance.GetBlockEnergy().Amount;

            Click("WorldTile[2,1]");
            Press("SpentEnergyForColorTilePopup", "_submitButton");
            GameBoot.Until(() => GameBoot.Find("_blockButtonContainer") != null);
            Press("TileBackButtonView", "_button");
            GameBoot.Tap("_storeButton");
            Press("_purchaseStore", "_closeButton");
            GameBoot.Until(() => Events().Any(e => (string) e["event"] == "Store_Closed"));

            List<JToken> session = Events().Where(e => (int) e["properties"]["SessionNumber"] == 2).ToList();
            // Event numbers in the session run 0, 1, 2, … in the order received, with no gaps.
            Assert.Equal(Enumerable.Range(0, session.Count), session.Select(e => (int) e["properties"]["EventNumber"]));
            Assert.All(session, e => Assert.Equal("colorgarden", (string) e["properties"]["GameID"]));
            // Energy_Update events are kept only when TileAccess triggered them, so other energy
            // changes do not upset the expected order.
            Assert.Equal(new[] { "Player_Attribution", "Energy_Update", "Tile_Started", "Tile_Played", "Store_Open", "Store_Closed" }, session
                .Where(e => (string) e["event"] != "Energy_Update" || (string) e["properties"]["TriggeredBy"] == "TileAccess")
                .Select(e => (string) e["event"]));

            JToken spent = session.First(e => (string) e["properties"]["TriggeredBy"] == "TileAccess")["properties"];
            // Buying the tile costs one Package energy; if energy were 10, the balance reported
            // would be 9.
            Assert.Equal((-1, "Package", energy - 1), ((int) spent["EnergyAmount"], (string) spent["EnergyType"], (int) spent["EnergyBalance"]));
            Assert.Equal("(2, 1)", (string) session.First(e => (string) e["event"] == "Tile_Started")["properties"]["TileID"]);
            // The store's events say it was opened from the lobby's button for getting blocks.
            Assert.Equal("Lobby/GetBlocksClicked", (string) session.Last()["properties"]["TriggeredBy"]);

            // Closing the VIP popup reports that it was closed.
            Click("WorldTile[0,2]");
            Press("VipPopup", "_closeButton");
            GameBoot.Until(() => Events().Any(e => (string) e["event"] == "Popup_Closed"));
            // Single also checks that this install reported exactly one closed popup.
            Assert.Equal("Closed", (string) Events().Single(e => (string) e["event"] == "Popup_Closed")["properties"]["PopupActionTaken"]);
        }

        /// <summary>
        /// Every pause ends the session; a resume within MaxSecondsSessionPause goes on with it,
        /// a later one starts the next session from event number 0.
        /// </summary>
        [Fact]
        public void PauseEndsTheSessionAndOnlyALongOneStartsANewSession()
        {
            string save = GameBoot.NewSave();
            GameBoot.Start(save, port: Port);
            // Pause, resume and pause again: each pause sends a Session_End, and the quick resume
            // in between keeps the session.
            EngineLoop.ApplicationPause(true);
            EngineLoop.ApplicationPause(false);
            EngineLoop.ApplicationPause(true);
            // Moves the private session end time back by MaxSecondsSessionPause + 1 seconds, so
            // the next resume counts as a long pause without waiting. Were the limit 60, the end
            // would be set 61 s ago.
            typeof(AnalyticsManager).GetField("_sessionEndDate", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, DateTime.Now.AddSeconds(-AnalyticsManager.MaxSecondsSessionPause - 1));
            EngineLoop.ApplicationPause(false);
            // After the long pause, the resume has already started a new session, so the session
            // is no longer marked as ended.
            Assert.False(AnalyticsManager.CheckIsSessionEnd());
            GameBoot.Until(() => Events().Any(e => (string) e["event"] == "Session_Start"));

            var sessions = Events().Where(e => ((string) e["event"]).StartsWith("Session_"))
                .Select(e => ((string) e["event"], (int) e["properties"]["SessionNumber"])).ToList();
            // Two Session_End events for session 1 and a single Session_Start for session 2 show
            // that the short resume sent no start.
            Assert.Equal(new[] { ("Session_End", 1), ("Session_End", 1), ("Session_Start", 2) }, sessions);
            Assert.Equal(0, (int) Events().First(e => (string) e["event"] == "Session_Start")["properties"]["EventNumber"]);
            // The new session number is also stored in PlayerPrefs under "SessionNumber".
            Assert.Equal(2, PlayerPrefs.GetInt("SessionNumber"));
        }
    }
}

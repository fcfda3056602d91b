/*
 * Checks the consent flow against the event collector, which starts once as a static field of the
 * class. A first launch shows the terms, accepting them posts one consent event for this device,
 * and a later launch opens the lobby directly. In that lobby the first world's title and tiles are
 * laid out, and no second consent event has been posted.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace ColorGarden.Tests
{
    public class StartTests
    {
        private const int Port = 5188;
        private static readonly Task Server = GameServer.Program.Main(new[] { Port.ToString() });

        private static int GdprEvents()
        {
            // Fetches the collector's whole event log and counts only consent events tagged with
            // this device's tracking id, so any other events in the log are ignored.
            string events = new HttpClient().GetStringAsync($"http://127.0.0.1:{Port}/events").Result;
            return JArray.Parse(events).Count(e => (string) e["event"] == "GDPR"
                && (string) e["properties"]["AppsflyerID"] == AppsFlyer.getAppsFlyerId());
        }

        /// <summary>
        /// The terms are asked until approved: the approval reaches the collector and a later launch
        /// opens the lobby without them.
        /// </summary>
        [Fact]
        public void LaterLaunchShowsTheLobbyWithTheCurrentWorldLaidOutAndNoTerms()
        {
            Assert.False(Server.IsFaulted);
            string save = GameBoot.NewSave();
            GameBoot.Launch(save, port: Port);
            GameBoot.Until(() => GameBoot.Find("_agreeButton") != null);
            // Start reports true on this launch, where the terms were shown and accepted, and
            // false on the relaunch below, where they are not asked.
            Assert.True(GameBoot.Start(save, port: Port));
            // The event reaches the collector asynchronously, so the test polls until it arrives.
            GameBoot.Until(() => GdprEvents() == 1);
            Assert.False(GameBoot.Start(save, port: Port));

            Assert.Equal("Garden", GameBoot.Text("_worldTitle"));
            Transform tiles = GameBoot.Find("_tileContainer").transform;
            Assert.Equal(12, tiles.Cast<Transform>().Count(t => t.gameObject.activeSelf));
            Assert.NotNull(GameBoot.Find("WorldTile[3,2]"));
            // Still one after the relaunch, so a launch without the terms posts nothing new.
            Assert.Equal(1, GdprEvents());
        }
    }
}

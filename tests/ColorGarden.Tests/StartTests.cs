using System.Linq;
using UnityEngine;
using Xunit;

namespace ColorGarden.Tests
{
    public class StartTests
    {
        [Fact]
        public void LaterLaunchShowsTheLobbyWithTheCurrentWorldLaidOut()
        {
            string save = GameBoot.NewSave();
            GameBoot.Start(save);
            GameBoot.Start(save);

            Assert.Equal("Garden", GameBoot.Text("_worldTitle"));
            Transform tiles = GameBoot.Find("_tileContainer").transform;
            Assert.Equal(12, tiles.Cast<Transform>().Count(t => t.gameObject.activeSelf));
            Assert.NotNull(GameBoot.Find("WorldTile[3,2]"));
        }
    }
}

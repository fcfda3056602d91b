/*
 * Plain data holder for a map: its Id, a navigation direction and a NotLoadWorld flag.
 */
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Model
{
    public class MapDto
    {
        public string Id;
        public NavigationButtonSign Direction;
        public bool NotLoadWorld;
    }
}

/*
 * Message carrying a gallery flag and a navigation direction for choosing a map.
 */
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Event
{
    public class SelectMapEvent
    {
        public bool IsGallery { get; }
        
        public NavigationButtonSign Direction { get; }

        public SelectMapEvent(bool isGallery, NavigationButtonSign direction)
        {
            IsGallery = isGallery;
            Direction = direction;
        }
    }
}

/*
 * Message telling receivers to show or hide the gallery according to Visible.
 */
namespace ColorGarden.Lobby.Event
{
    public class ShowGalleryEvent
    {
        public bool Visible { get; private set; }

        public ShowGalleryEvent(bool value)
        {
            Visible = value;
        }
    }
}

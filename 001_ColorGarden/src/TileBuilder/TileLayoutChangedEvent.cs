namespace ColorGarden.TileBuilder
{
    /// <summary>
    /// The layer being coloured changed to LayoutHeight.
    /// </summary>
    public class TileLayoutChangedEvent
    {
        public int LayoutHeight { get; }

        public TileLayoutChangedEvent(int layoutHeight)
        {
            LayoutHeight = layoutHeight;
        }
    }
}

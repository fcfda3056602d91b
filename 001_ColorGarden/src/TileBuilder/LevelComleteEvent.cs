/*
 * Events handled by BlockSelectorController: a completed block's id ticks off its button, and a
 * completed level hides the selector.
 */
namespace ColorGarden.TileBuilder
{
    public class BlockCompletedEvent
    {
        public int BlockId { get; set; }
        public BlockCompletedEvent(int blockId)
        {
            BlockId = blockId;
        }
    }

    public class LevelCompletedEvent
    {
    }
}

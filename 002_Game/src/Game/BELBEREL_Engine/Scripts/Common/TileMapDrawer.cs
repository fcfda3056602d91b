using Game.BELBEREL_Engine.Scripts.Data;

namespace Game.BELBEREL_Engine.Scripts.Common
{
    /// <summary>
    /// Holds the blocks container, keyed by block id, that tile maps are drawn from.
    /// </summary>
    public static class TileMapDrawer
    {
        public static BlockContainerData BlockContainer { get; private set; }

        public static void SetBlockContainer(BlockContainerData blockContainer)
        {
            BlockContainer = blockContainer;
        }
    }
}

/*
 * Tutorial access to block selection: press a block by ID, list tile buttons.
 */
using System.Collections.Generic;
using Game.Scripts.UI.Game;

namespace ColorGarden.TileBuilder
{
    public interface IBlockSelectorTutorial
    {
        void PressBlockWithId(int blockId);
        List<IBlockButtonTutorial> GetTileButtons();
    }
}

/*
 * Block picker view. Buttons are built from info records, selected or marked completed by block
 * id, and cleared with Clean; clicks report the block id.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;
using System.Collections.Generic;

namespace ColorGarden.TileBuilder
{
    public interface IBlockSelector : IAnimatedView
    {
        event Action<int> BlockButtonClicked;
        void SetButtons(List<BlockButtonInfo> buttonsInfos);
        void SelectButton(int blockId);
        void MarkCompleted(int blockId);
        void Clean();
    }
}

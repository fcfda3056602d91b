/*
 * Serializable holder mapping integer keys to BlockData entries in a single dictionary.
 */
using System;
using System.Collections.Generic;

namespace Game.BELBEREL_Engine.Scripts.Data
{
    [Serializable]
    public class BlockContainerData
    {
        public Dictionary<int, BlockData> _blocks;
    }
}

/*
 * ScriptableObject holding a list of BlockData. The Deserialize context menu rebuilds the list
 * from a JSON text asset whose _blocks field is a string-keyed dictionary, keeping only the
 * values.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts;
using JellyTools;
using JellyTools.Utils;
using Newtonsoft.Json;
using Game.BELBEREL_Engine.Scripts.Data;

namespace Game.BELBEREL_Engine.Scripts.EtoE2Migration
{
    [CreateAssetMenu]
    public class BlocksLib : ScriptableObject
    {
        [SerializeField]
        public List<BlockData> BlockList;
        public TextAsset FromJson;

        [ContextMenu("Deserialize")]
        public void DeserializeFromJson()
        {
            // The list is reset first, so running the command again replaces the entries instead
            // of appending duplicates.
            BlockList = new List<BlockData>();
            var data = JsonUtil.Deserialize<FromJsonTransition>(FromJson.text);
            foreach (var blockDatas in data._blocks)
            {
                var block = blockDatas.Value;
                BlockList.Add(block);
            }
        }

        public class FromJsonTransition
        {
            public Dictionary<string, BlockData> _blocks;
        }
    }
}

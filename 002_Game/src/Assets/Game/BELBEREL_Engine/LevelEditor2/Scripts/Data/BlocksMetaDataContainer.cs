/*
 * Stores block metadata in a dictionary keyed by ID, which is the only member written to JSON, and
 * answers lookups by ID, by name text and by category. CreateNew starts with an empty dictionary,
 * while loading fills it through the private constructor. CreateNewBlockMetaData only assigns an
 * ID, so the caller must still pass the result to AddBlock. AddBlock rejects a duplicate ID with a
 * logged error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Game.Scripts.Data;
using Assets.Game.BELBEREL_Engine.LevelEditor2.Scripts.Types;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Game.BELBEREL_Engine.LevelEditor2.Scripts.Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class BlocksMetaDataContainer
    {
        [JsonProperty]
        private Dictionary<int, BlockMetaData> _blocks;
        /// <summary>
        /// Not serialized, so after loading it is null and is rebuilt from the stored keys on the
        /// next ID request.
        /// </summary>
        private int? _lastUsedId;

        [JsonConstructor]
        private BlocksMetaDataContainer()
        {
        }

        /// <summary>
        /// With keys {3, 7}, the first call seeds 7 and returns 8, and the next call returns 9; an
        /// empty container gives 1.
        /// </summary>
        private int GenerateId()
        {
            if (!_lastUsedId.HasValue)
            {
                if (_blocks.Count > 0)
                    _lastUsedId = _blocks.Keys.Max(key => key);
                else
                    _lastUsedId = 0;
            }

            _lastUsedId += 1;
            return _lastUsedId.Value;
        }

        // Creates new meta data object and assign new ID to it
        public BlockMetaData CreateNewBlockMetaData()
        {
            return new BlockMetaData(GenerateId());
        }

        public void AddBlock(BlockMetaData block)
        {
            if (_blocks.ContainsKey(block.Id))
            {
                Debug.LogError($"Attempted to add new tile with ID {block.Id}, but such tile ID already exists in container!");
                return;
            }

            _blocks.Add(block.Id, block);
        }

        public void RemoveBlock(int tileId)
        {
            if (!_blocks.Remove(tileId))
                Debug.LogError($"Attempted to delete tile ID {tileId}, which doesn't exist in tile metadata container!");
        }

        public static BlocksMetaDataContainer CreateNew()
        {
            return new BlocksMetaDataContainer()
            {
                _blocks = new Dictionary<int, BlockMetaData>()
            };
        }

        public BlockMetaData GetBlockById(int id)
        {
            _blocks.TryGetValue(id, out var block);
            return block;
        }

        public BlockMetaData[] GetAllBlocksByName(string search)
        {
            // An empty container gives null rather than an empty array, while a container with no
            // matches gives an empty array.
            if (_blocks.Count == 0)
                return null;

            // Matches a case-sensitive substring and sorts by ID; the category and full lists keep
            // dictionary order.
            return _blocks.Values.Where(data => data.Name.Contains(search))
                .OrderBy(data => data.Id)
                .ToArray();
        }

        public BlockMetaData[] GetAllBlocksByCategory(BlockCategoryType type)
        {
            if (_blocks.Count == 0)
                return null;

            return _blocks.Values.Where(data => data.Category == type)
                .ToArray();
        }

        public BlockMetaData[] GetAllBlocks()
        {
            if (_blocks.Count == 0)
                return null;

            return _blocks.Values.ToArray();
        }

        public bool IsTileNameInUse(string name, BlockMetaData blockToIgnore)
        {
            // blockToIgnore lets a block being renamed skip its own entry, matched by ID; pass
            // null to check every block.
            return _blocks.Values.Any(data => data.Name == name && (blockToIgnore == null || data.Id != blockToIgnore.Id));
        }
    }
}

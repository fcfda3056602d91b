/*
 * Describes one block type for JSON. Opt-in serialization writes its id, name, category, size, VIP
 * flag and image file names.
 */
using System.Collections.Generic;
using ColorGarden;
using Assets.Game.BELBEREL_Engine.LevelEditor2.Scripts.Types;
using Newtonsoft.Json;

namespace Assets.Game.Scripts.Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class BlockMetaData
    {
        /// <summary>
        /// A single shared instance with id 0; its ImageFileNames list is mutable and shared by
        /// every user of Empty.
        /// </summary>
        public static readonly BlockMetaData Empty = new BlockMetaData(0);

        [JsonProperty] public int Id { get; }
        [JsonProperty] public string Name;
        [JsonProperty] public BlockCategoryType Category;
        [JsonProperty] public BlockSizeType Size;
        [JsonProperty] public bool IsVIP;

        [JsonProperty] public List<string> ImageFileNames { get; }

        public BlockMetaData(int id)
        {
            ImageFileNames = new List<string>();
            Id = id;
        }
    }
}

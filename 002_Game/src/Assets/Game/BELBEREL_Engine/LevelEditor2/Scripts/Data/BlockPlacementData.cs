/*
 * Holds one placed block for JSON storage. Opt-in serialization writes only the id, the two pixel
 * offsets the renderer adds when drawing, and an optional variation.
 */
using Newtonsoft.Json;

namespace Assets.Game.BELBEREL_Engine.LevelEditor2.Scripts.Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class BlockPlacementData
    {
        public const float FreeBlockWidth = 256f;
        public const float FreeBlockHeight = 296f;

        [JsonProperty]
        public int Id;
        [JsonProperty]
        public float XOffset;
        [JsonProperty]
        public float YOffset;
        [JsonProperty]
        public int? Variation;
    }
}

/*
 * Plain data holder for a block's integer type, count and name. BlockPrizeView reads its Count.
 */
namespace Game.Scripts.Data
{
    public class BlockModel
    {
        public int Type { get; set; }
        public int Count { get; set; }
        public string Name { get; set; }
    }
}

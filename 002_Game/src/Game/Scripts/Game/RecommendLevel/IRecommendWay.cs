/*
 * Holds a recommended star count and recalculates it from remaining blocks.
 */
namespace Game.Scripts.Game.RecommendLevel
{
    public interface IRecommendWay
    {
        int RecommendedStarsAmount { get; set; }
        void CalculateRecommendedStars(int remainingBlocks);
    }
}

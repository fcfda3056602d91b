/*
 * Delegates to the assigned IRecommendWay. ExecuteRecommendWay runs its calculation and
 * RecommendedStarsAmount reads back the result, so a way must be set first.
 */
namespace Game.Scripts.Game.RecommendLevel
{
    public class RecommendedStarsManager
    {
        public IRecommendWay RecommendStarsWay { private get; set; }
        public int RecommendedStarsAmount => RecommendStarsWay.RecommendedStarsAmount;

        public void ExecuteRecommendWay(int remainingBlocks)
        {
            RecommendStarsWay.CalculateRecommendedStars(remainingBlocks);
        }
    }
}

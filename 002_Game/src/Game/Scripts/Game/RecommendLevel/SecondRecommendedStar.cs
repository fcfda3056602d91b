/*
 * Recommends stars by affordability: the cost is the decoration cost times the remaining blocks.
 * The amount is 2 when paid coins strictly exceed that cost, and 1 otherwise. Example: a cost of
 * 50 with 3 blocks totals 150, so 151 coins give 2 and 150 give 1.
 */
using Game.Scripts.Data;
using UnityEngine;

namespace Game.Scripts.Game.RecommendLevel
{
    public class SecondRecommendedStar : IRecommendWay
    {
        public int RecommendedStarsAmount { get; set; }
        
        private readonly int _maxRecommendedStars = 2;
        private readonly double _currentPaidCoinsAmount;
        private readonly long _decorationCost;

        public SecondRecommendedStar(double currentPaidCoinsAmount, long decorationCost)
        {
            _currentPaidCoinsAmount = currentPaidCoinsAmount;
            _decorationCost = decorationCost;
        }

        public void CalculateRecommendedStars(int remainingBlocks)
        {
            var cost = _decorationCost * remainingBlocks;
            RecommendedStarsAmount = _currentPaidCoinsAmount > cost
                ? _maxRecommendedStars
                : 1;
        }
    }
}

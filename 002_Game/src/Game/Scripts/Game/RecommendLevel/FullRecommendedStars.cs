/*
 * Recommends stars by affordability: the cost is the decoration cost times the remaining blocks.
 * The amount is 3 only when paid coins strictly exceed that cost, and 0 otherwise. Example: a cost
 * of 100 with 4 blocks needs more than 400 coins, so exactly 400 gives 0.
 */
using Game.Scripts.Data;
using UnityEngine;

namespace Game.Scripts.Game.RecommendLevel
{
    public class FullRecommendedStars : IRecommendWay
    {
        public int RecommendedStarsAmount { get; set; }

        private readonly int _maxRecommendedStars = 3;
        private readonly double _currentPaidCoinsAmount;
        private readonly long _decorationCost;
        
        public FullRecommendedStars(double currentPaidCoinsAmount, long decorationCost)
        {
            _currentPaidCoinsAmount = currentPaidCoinsAmount;
            _decorationCost = decorationCost;
        }

        public void CalculateRecommendedStars(int remainingBlocks)
        {
            var cost = _decorationCost * remainingBlocks;
            RecommendedStarsAmount = _currentPaidCoinsAmount > cost
                ? _maxRecommendedStars
                : 0;
        }
    }
}

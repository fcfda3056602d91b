/*
 * Harvest popup that shows an amount and signals ad-based submission.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface ICollectHarvestingPopup : IPopup
    {
        event Action OnSubmittedWithAd;
        void InitHarvestingAmount(double value);
    }
}

/*
 * Out-of-energy popup that adds an ad reward submission event.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface IOutOfEnergyPopup : IPopup
    {
        event Action AdRewardSubmitted;
    }
}

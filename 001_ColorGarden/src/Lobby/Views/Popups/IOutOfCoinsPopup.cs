/*
 * Out-of-coins popup that adds an ad reward submission event.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface IOutOfCoinsPopup : IPopup
    {
        event Action AdRewardSubmitted;
    }
}

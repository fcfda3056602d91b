/*
 * Base popup view that raises Submitted and Closed; the other popups here extend it.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface IPopup : IView
    {
        event Action Submitted;
        event Action Closed;
    }
}

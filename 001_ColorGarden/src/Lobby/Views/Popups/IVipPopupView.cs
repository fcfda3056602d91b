/*
 * VIP view with a Gradient color and its own Closed event, since it extends IView rather than
 * IPopup.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;
using Infra.AudioManager;
using UnityEngine;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface IVipPopupView : IView, IViewAudioRequester
    {
        Color Gradient { get; }
        event Action Closed;
    }
}

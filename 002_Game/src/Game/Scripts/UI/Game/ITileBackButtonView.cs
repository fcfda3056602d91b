/*
 * Animated tile back button that requests audio and raises Clicked.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;
using Infra.AudioManager;

namespace Game.Scripts.UI.Game
{
    public interface ITileBackButtonView : IAnimatedView, IViewAudioRequester
    {
        event Action Clicked;
    }
}

/*
 * Animated unlock popup with write-only stars text, PlayOpenAnimation and an AnimationStarted
 * event.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;
using Infra.AudioManager;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface IMapUnlockAnimatedPopup : IPopup, IViewAudioRequester
    {
        string StarsAmount { set; }
        event Action AnimationStarted;
        void PlayOpenAnimation();
    }
}

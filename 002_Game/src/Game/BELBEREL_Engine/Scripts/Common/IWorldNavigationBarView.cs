/*
 * World navigation bar with editable title, gallery and notification flags, raising left or right
 * navigation clicks and requesting audio.
 */
using System;
using Infra.AudioManager;

namespace Game.BELBEREL_Engine.Scripts.Common
{
    public interface IWorldNavigationBarView : IView, IViewAudioRequester
    {
        string WorldTitle { get; set; }
        bool IsGallery { get; set; }
        bool IsVisibleNotifyIndicator { get; set; }
        event Action<NavigationButtonSign> NavigationButtonClicked;
    }
}

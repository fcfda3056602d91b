/*
 * Animated share button with settable interactability and reward, raising Clicked.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden
{
    public interface IShareTileButton : IAnimatedView
    {
        bool IsInteractable { set; }
        long ShareReward { set; }
        event Action Clicked;
    }
}

/*
 * Animated reset-position button that raises Clicked when pressed.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;

namespace Game.Scripts.Game.CustomViews
{
    public interface IResetPositionButtonView : IAnimatedView
    {
        event Action Clicked;
    }
}

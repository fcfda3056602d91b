/*
 * Contract for views that raise an event when they close.
 */
using System;

namespace Game.BELBEREL_Engine.Scripts.Common
{
    public interface ICloseView
    {
        event Action Closed;
    }
}

/*
 * Raises VipPopupShown with a string when the VIP popup appears.
 */
using System;

namespace Game.Scripts.UI.GameTopPanel
{
    public interface IVipPopupEvent
    {
        event Action<string> VipPopupShown;
    }
}

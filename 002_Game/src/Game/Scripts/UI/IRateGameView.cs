using System;

namespace Game.Scripts.UI
{
    public interface IRateGameView
    {
        event Action PopupOpened;
        event Action PopupClosed;
        event Action ButtonClicked;

        /// <summary>
        /// Opens the rate-us popup; without force only while the game still wants to ask.
        /// </summary>
        void TriggerRating(bool force);
    }
}

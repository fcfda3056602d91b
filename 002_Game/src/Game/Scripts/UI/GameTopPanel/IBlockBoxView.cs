/*
 * Block energy box view: Besier target, energy amount and time text, next-energy countdown,
 * add-more clicks.
 */
using System;
using Infra.AudioManager;

namespace Game.Scripts.UI.GameTopPanel
{
    public interface IBlockBoxView : IBesierPointable, IViewAudioRequester
    {
        event Action AddMoreClicked;
        string TimeValue { get; set; }
        int BlockEnergyAmount { get; set; }
        void UpdateNextEnergyTimer(TimeSpan timeSpan);
    }
}

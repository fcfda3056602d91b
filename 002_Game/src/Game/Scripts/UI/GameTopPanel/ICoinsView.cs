/*
 * Coins counter view that serves as a Besier target and requests audio. It shows the coin amount
 * and coins per minute, plus a collect button with a ready state, a ready value and a timer. It
 * raises events for buying more coins and collecting harvested coins.
 */
using System;
using Infra.AudioManager;
using UnityEngine;

namespace Game.Scripts.UI.GameTopPanel
{
    public interface ICoinsView : IBesierPointable, IViewAudioRequester
    {
        event Action AddMoreCoinsClicked;
        event Action CollectHarvestedCoinsClicked;
        RectTransform CollectButton { get; }
        double CoinAmount { set; }
        double CoinPerMin { set; }
        void SetReadyToCollect(bool isReadyToCollect);
        void SetReadyToCollectValue(double value);
        void UpdateTimerView(TimeSpan timeSpan);
        void CollectHarvestedCoins();
    }
}

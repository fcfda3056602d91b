/*
 * Top panel contract that exposes the next world to unlock, the economy controller, the resource
 * config and Besier points for coins and the block box. It raises events for tile access attempts,
 * tile popups and map unlock animation popups. It updates coin, energy and star displays, shows or
 * hides the currency bar and handles a locked map. It also prepares AtoB reward animation data.
 */
using System;
using Infra.AudioManager;
using Infra.AtoB;
using Core.HyperEngine.Scripts.Engine;
using Assets.Core.HyperEngine.Scripts.Meta;
using ColorGarden;
using Game.Scripts.Data;
using Game.Scripts.Game;
using UnityEngine;

namespace Game.Scripts.UI.GameTopPanel
{
    public interface ITopPanelView : IViewAudioRequester
    {
        WorldState NextUnlockWorld { get; }
        EconomyController EconomyController { get; }
        GameResourcesConfig GameResourcesConfig { get; }
        BesierPointInput CoinsBesierPoint { get; }
        BesierPointInput BlockBoxBesierPoint { get; }

        int MaxEnergyAmount { get; }
        
        event Action<Vector2Int, bool> AttemptTileAccess;
        event Action<Vector2Int> OpenTilePopup;
        event Action<string> OpenMapUnlockAnimationPopup;
        
        void SetActive(bool value);

        void HandleLockedMap();

        void AttemptAcquireTileAccess(Vector2Int coords, bool spendEnergy);
        void ShowCurrencyBar(bool show);
        void UpdateCoinsAmount(double coinsAmount);
        void UpdateEnergyAmount(int updatedEnergyAmount, BlockEnergyType blockEnergyType, string triggeredBy);

        void SetStars(int amount);
        AtoBDataExtended PrepareDataToAnimate(GameObject rewardPrefab, int count, RewardType type);

        void UpdateCoinsAmountView(double coinsAmount);
        void UpdateEnergyAmountView(int updatedEnergyAmount);
    }
}

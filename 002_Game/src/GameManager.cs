/*
 * Keeps the player's saved progression in step with gameplay. Every setter writes into
 * _gameModel.UserProgression, and most call SaveUserData straight away; lifecycle callbacks save
 * again on focus loss, pause and destroy. Reward video cooldowns are stored per map in the
 * RewardVideoDates list, looked up by MapId and created on first write. A subscription change runs
 * in a fixed order: adjust the coin boost, store and save the flag, grant VIP resources, then mark
 * processing and raise VipPurchaseCompleted. At start it sets up the tutorial and, when the
 * tutorial is active, waits for the first MapLoaded to open a fixed tile; star prizes from
 * GameLogic become one AnimateStars event per star.
 */
using System;
using System.Linq;
using Assets.Core.HyperEngine.Scripts.Meta;
using Assets.Core.HyperEngine.Scripts.UnityObjects;
using Assets.Scripts;
using Assets.Game.Scripts.Data;
using Assets.Scripts.UI;
using Zenject;
using Core.HyperEngine.Scripts.Engine;
using Infra.AtoB;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Model;
using Game.Scripts.UI;
using Game.Scripts.UI.GameTopPanel;
using UnityEngine;
using ColorGarden;
using ColorGarden.Lobby.Views;

public class GameManager : HyperBehaviour<BELBERELConfig>, IGameManager {
    
    [Inject] IWorldNavigationBarView _worldNavigationBar;
    [Inject] IUserModel _userModel;
    [Inject] IGameModel _gameModel;
    [Inject] ILoadingScreenView _loadingScreen;
    [Inject] ITileProgressView _tileProgressView;
    
    /// <summary>
    /// Static access point, assigned in OnHyperAwake, so it is only valid once this component has
    /// awoken.
    /// </summary>
    public static GameManager instance;

    public int StarsCollected => _gameModel.UserProgression.StarsCollected;

    public event Action VipPurchaseCompleted;
    public event Action<AtoBDataBase> AnimateStars;

    /// <summary>
    /// Set only by a real pause, so the offline economy sync on resume runs once per pause and
    /// never on a resume without a pause before it.
    /// </summary>
    private bool _didPause = false;

    private void Start()
    {
        // Static event; the matching unsubscribe in OnHyperDestroy keeps the static delegate from
        // holding this destroyed instance.
        GameLogic.StarsPrizeReached += OnStarsPrizeReached;
        StartGame();
    }

    public void SetSubscription(bool subscribed)
    {
        // Acts only on a change, so repeated calls with the same value neither save nor raise
        // VipPurchaseCompleted.
        if (subscribed != _gameModel.UserProgression.IsSubscribed)
        {
            // Runs before the flag is written, while TryToUpgradeGameResources runs after the
            // save; both check _userModel.IsVIPSubscribed rather than the argument.
            TryToResetBoostCoinsPerMin(subscribed);

            IAPManager.instance.IsSubscribedAfterInit = subscribed;
            _gameModel.UserProgression.IsSubscribed = subscribed;
            _gameModel.SaveUserData();

            TryToUpgradeGameResources();
            ReloadAfterPurchase();
        }
    }

    /// <summary>
    /// Only a switch from VIP to unsubscribed resets the coin boost; gaining a subscription is
    /// handled by TryToUpgradeGameResources.
    /// </summary>
    private void TryToResetBoostCoinsPerMin(bool isNowSubscribed)
    {
        if (_userModel.IsVIPSubscribed && !isNowSubscribed)
        {
            TopPanelView.instance.ResetBoostCoinsPerMin();
        }
    }

    private void TryToUpgradeGameResources()
    {
        if (_userModel.IsVIPSubscribed)
        {
            TopPanelView.instance.AddVipEnergyPacksInstantly();
            TopPanelView.instance.BoostCoinsPerMin();
        }
    }

    private void ReloadAfterPurchase()
    {
        // The processing flag is saved before the event fires, so listeners that reload find it
        // already stored.
        _gameModel.UserProgression.IsSubscribeProcessing = true;
        _gameModel.SaveUserData();
        VipPurchaseCompleted?.Invoke();
    }

    private void StartGame()
    {
        Tutorial.instance.InitializeTutorial();
        _gameModel.InitializeWorldsPersistence();

        if (Tutorial.instance.IsInTutorial)
        {
            // Declared as null first so the lambda can refer to itself and unsubscribe after its
            // first run, which makes it a one-shot handler for the next MapLoaded.
            Action loadTutorial = null;
            loadTutorial = () =>
            {
                _worldNavigationBar.SetActive(false);
                GameLogic.instance.LoadTile(new Vector2Int(3, 2));
                TileManager.instance.MapLoaded -= loadTutorial;

                // Tile (3, 2) of the last map played, the same tile just loaded, is marked as
                // bought with energy and saved before the tutorial starts.
                TileState state = _gameModel.GetTileState(_gameModel.UserProgression.LastMapPlayed, 3, 2);
                state.IsBoughtByEnergy = true;
                _gameModel.SaveTile(state);
                Tutorial.instance.StartTutorial();
            };
            TileManager.instance.MapLoaded += loadTutorial;
        }
    }

    private void OnStarsPrizeReached(int stars, TileBlockView tile)
    {
        GrantStars(stars, tile.transform);
    }

    /// <summary>
    /// Raises one AnimateStars event per star, each with the index EarnedStars + i: with 4 earned
    /// and stars = 3 the indices are 4, 5 and 6. Zero or negative stars raise nothing, and without
    /// subscribers the prepared data is dropped.
    /// </summary>
    public void GrantStars(int stars, Transform origin)
    {
        for (int i = 0; i < stars; i++)
        {
            AtoBDataExtended data = _tileProgressView.PrepareDataToAnimate(_gameModel.CurrentLevelState.EarnedStars + i, origin);
            AnimateStars?.Invoke(data);
        }
    }

    public int GetCoinsRVCounter(string mapId)
    {
        // Takes the first entry whose MapId equals mapId; a map with no entry yet reports a
        // counter of 0.
        var rewardVideoDateData = _gameModel.UserProgression.RewardVideoDates.FirstOrDefault(rv => rv.MapId.Equals(mapId));

        return rewardVideoDateData?.CoinsRVCounter ?? 0;
    }

    public DateTime GetNextRVCoinsDate(string mapId)
    {
        var rewardVideoDateData = _gameModel.UserProgression.RewardVideoDates.FirstOrDefault(rv => rv.MapId.Equals(mapId));

        // DateTime.MinValue stands for no cooldown, which IsCoinsRVAvailable treats as available.
        return rewardVideoDateData?.NextCoinsRVDate ?? DateTime.MinValue;
    }

    /// <summary>
    /// Upserts the map's entry: a new entry takes the given coin counter, with the energy counter
    /// at 0 and both dates at DateTime.MinValue.
    /// </summary>
    public void UpdateCoinsRVCounter(int coinsRVCounter, string mapId)
    {
        RewardVideoData rewardVideoData = _gameModel.UserProgression.RewardVideoDates.FirstOrDefault(rv => rv.MapId.Equals(mapId));

        if (rewardVideoData == null)
        {
            _gameModel.UserProgression.RewardVideoDates.Add(new RewardVideoData() { MapId = mapId, CoinsRVCounter = coinsRVCounter, EnergyRVCounter = 0, NextCoinsRVDate = DateTime.MinValue, NextEnergyRVDate = DateTime.MinValue });
        }
        else
        {
            rewardVideoData.CoinsRVCounter = coinsRVCounter;
        }

        _gameModel.SaveUserData();
    }

    public void UpdateNextCoinsRVDate(DateTime nextCoinsRVDate, string mapId)
    {
        // The coin counter is reset to 0 and saved first, creating the entry if needed, so each
        // new cooldown date starts with a zero count.
        ResetCoinsCounter(mapId);

        RewardVideoData rewardVideoData = _gameModel.UserProgression.RewardVideoDates.FirstOrDefault(rv => rv.MapId.Equals(mapId));

        if (rewardVideoData == null)
        {
            _gameModel.UserProgression.RewardVideoDates.Add(new RewardVideoData() { MapId = mapId, CoinsRVCounter = 0, EnergyRVCounter = 0, NextCoinsRVDate = nextCoinsRVDate, NextEnergyRVDate = DateTime.MinValue });
        }
        else
        {
            rewardVideoData.NextCoinsRVDate = nextCoinsRVDate;
        }

        _gameModel.SaveUserData();
    }

    public int GetEnergyRVCounter(string mapId)
    {
        var rewardVideoDateData = _gameModel.UserProgression.RewardVideoDates.FirstOrDefault(rv => rv.MapId.Equals(mapId));

        return rewardVideoDateData?.EnergyRVCounter ?? 0;
    }

    public DateTime GetNextRVEnergyDate(string mapId)
    {
        var rewardVideoDateData = _gameModel.UserProgression.RewardVideoDates.FirstOrDefault(rv => rv.MapId.Equals(mapId));

        return rewardVideoDateData?.NextEnergyRVDate ?? DateTime.MinValue;
    }

    /// <summary>
    /// Same upsert as UpdateCoinsRVCounter but for the energy counter; the other fields of a new
    /// entry start at 0 or DateTime.MinValue.
    /// </summary>
    public void UpdateEnergyRVCounter(int energyRVCounter, string mapId)
    {
        RewardVideoData rewardVideoData = _gameModel.UserProgression.RewardVideoDates.FirstOrDefault(rv => rv.MapId.Equals(mapId));

        if (rewardVideoData == null)
        {
            _gameModel.UserProgression.RewardVideoDates.Add(new RewardVideoData() { MapId = mapId, CoinsRVCounter = 0, EnergyRVCounter = energyRVCounter, NextCoinsRVDate = DateTime.MinValue, NextEnergyRVDate = DateTime.MinValue });
        }
        else
        {
            rewardVideoData.EnergyRVCounter = energyRVCounter;
        }

        _gameModel.SaveUserData();
    }

    public void UpdateNextEnergyRVDate(DateTime nextEnergyRVDate, string mapId)
    {
        // Resets the energy counter before the energy cooldown date is set.
        UpdateEnergyRVCounter(0, mapId);

        RewardVideoData rewardVideoData = _gameModel.UserProgression.RewardVideoDates.FirstOrDefault(rv => rv.MapId.Equals(mapId));

        if (rewardVideoData == null)
        {
            _gameModel.UserProgression.RewardVideoDates.Add(new RewardVideoData() { MapId = mapId, CoinsRVCounter = 0, EnergyRVCounter = 0, NextCoinsRVDate = DateTime.MinValue, NextEnergyRVDate = nextEnergyRVDate });
        }
        else
        {
            rewardVideoData.NextEnergyRVDate = nextEnergyRVDate;
        }

        _gameModel.SaveUserData();
    }

    public bool IsCoinsRVAvailable(string mapId)
    {
        RewardVideoData rewardVideoData = _gameModel.UserProgression.RewardVideoDates.FirstOrDefault(rv => rv.MapId.Equals(mapId));

        // Available when the map has no entry, its date was never set, or the date has passed.
        // With NextCoinsRVDate at 10:00, a check at 09:59 gives false and one at 10:00 gives true.
        // The comparison uses local DateTime.Now.
        return rewardVideoData == null || rewardVideoData.NextCoinsRVDate == DateTime.MinValue || rewardVideoData.NextCoinsRVDate <= DateTime.Now;
    }

    public bool IsEnergyRVAvailable(string mapId)
    {
        RewardVideoData rewardVideoData = _gameModel.UserProgression.RewardVideoDates.FirstOrDefault(rv => rv.MapId.Equals(mapId));

        // Same rule as IsCoinsRVAvailable, applied to NextEnergyRVDate.
        return rewardVideoData == null || rewardVideoData.NextEnergyRVDate == DateTime.MinValue || rewardVideoData.NextEnergyRVDate <= DateTime.Now;
    }

    public bool NeedToShowRateUsPopup()
    {
        return false;
    }

    public void SaveRateUsStatus()
    {
        _gameModel.UserProgression.RateUsAppeared = true;
        _gameModel.SaveUserData();
    }

    private void ResetCoinsCounter(string mapId)
    {
        UpdateCoinsRVCounter(0, mapId);
    }

    public bool GetIsNotifyMe()
    {
        return _gameModel.UserProgression.IsNotifyMe;
    }

    public void UpdateIsNotifyMe(bool isNotify)
    {
        _gameModel.UserProgression.IsNotifyMe = isNotify;
        _gameModel.SaveUserData();
    }

    public GameWealth GetGameWealth()
    {
        return _gameModel.UserProgression.GameWealth;
    }

    public PaidCoins GetPaidCoins()
    {
        return _gameModel.UserProgression.GameWealth.PaidCoins;
    }

    public double GetPaidCoinsAmount()
    {
        return _gameModel.UserProgression.GameWealth.PaidCoins.Amount;
    }

    public double GetCoinsPerMin()
    {
        return _gameModel.UserProgression.GameWealth.PaidCoins.CoinsPerMin;
    }

    public void SaveLastMapLoaded(string map)
    {
        // Only changes the in-memory value; it reaches storage with the next SaveUserData, for
        // instance on focus loss, pause or destroy.
        _gameModel.UserProgression.LastMapPlayed = map;
    }

    public void UpdateLastAccumulationCoinsDate(DateTime lastAccumulationDate)
    {
        _gameModel.UserProgression.GameWealth.PaidCoins.LastAccumulationCoinsDate = lastAccumulationDate;
        _gameModel.SaveUserData();
    }

    public void UpdateCoinsAmount(double amount)
    {
        // Replaces the balance, whereas RewardCoinsAmount adds to it.
        _gameModel.UserProgression.GameWealth.PaidCoins.Amount = amount;
        _gameModel.SaveUserData();
    }

    public void RewardCoinsAmount(double reward)
    {
        _gameModel.UserProgression.GameWealth.PaidCoins.Amount += reward;
        _gameModel.SaveUserData();
    }

    public void UpdateCoinsPerMin(double coinsPerMin)
    {
        _gameModel.UserProgression.GameWealth.PaidCoins.CoinsPerMin = coinsPerMin;
        _gameModel.SaveUserData();
    }

    public BlockEnergy GetBlockEnergy()
    {
        return _gameModel.UserProgression.GameWealth.BlockEnergy;
    }

    public void UpdateBlockEnergyAmount(int amount, BlockEnergyType blockEnergyType, string triggeredBy, bool spendEnergy = false)
    {
        // The delta is the absolute gap between the old and new amounts, and its sign comes only
        // from spendEnergy. Going from 10 to 7 with spendEnergy true reports -3, and going from 7
        // to 10 with spendEnergy true also reports -3.
        var energyDelta = Math.Abs(_gameModel.UserProgression.GameWealth.BlockEnergy.Amount - amount);

        if (spendEnergy)
            energyDelta = -energyDelta;

        _gameModel.UserProgression.GameWealth.BlockEnergy.Amount = amount;
        _gameModel.SaveUserData();

        // A null triggeredBy skips the analytics event, but the new amount is still saved.
        if (triggeredBy != null)
            AnalyticsManager.SendEnergyUpdateEvent(blockEnergyType.ToString(), triggeredBy, energyDelta);
    }

    public void UpdateBlockEnergyTimer(DateTime nextUpdateTime)
    {
        _gameModel.UserProgression.GameWealth.BlockEnergy.UpdateDate = nextUpdateTime;
        _gameModel.SaveUserData();
    }

    public void SaveGameWealth(GameWealth gameWealth)
    {
        _gameModel.UserProgression.GameWealth = gameWealth;
        _gameModel.SaveUserData();
    }

    /// <summary>
    /// Sums StarsHarvestingAmount across every stored tile; the result is 0 when there are none.
    /// </summary>
    public int GetHarvestingAmout()
    {
        int amount = 0;

        foreach (var tileState in _gameModel.UserProgression.TilesPersistency.TileEnumerable)
        {
            amount += tileState.StarsHarvestingAmount;
        }

        return amount;
    }

    private void SendLevelCompletedEvent(TileState state)
    {
    }

    public int GetAllStars()
    {
        return _gameModel.UserProgression.StarsCollected;
    }

    /// <summary>
    /// Registers the tile state, records the block's coordinate only if it is not already there,
    /// then sets the completed height. Nothing is saved here, so the change waits for a later
    /// SaveUserData.
    /// </summary>
    public void SaveBlockState(TileState state, TileBlockView block, int completedRows)
    {
        _gameModel.UserProgression.TilesPersistency.AddTile(state);
        Vector3Int pos = block.Coord;

        if (!state.ContainsBlock(pos))
            state.AddBlock(pos);

        state.CompletedHight = completedRows;
    }

    protected override void OnHyperDestroy()
    {
        GameLogic.StarsPrizeReached -= OnStarsPrizeReached;
    }

    protected override void OnHyperAwake() {
        instance = this;
    }

    /// <summary>
    /// Saves after the base teardown, so progress written during the session is stored when the
    /// object goes away.
    /// </summary>
    protected override void OnDestroy() {
        base.OnDestroy();
        _gameModel.SaveUserData();
    }
    
    /// <summary>
    /// Saves whenever focus is lost; regaining focus does nothing here.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            _gameModel.SaveUserData();
        }
    }
    
    private void OnApplicationPause(bool pause)
    {
        // Pausing saves, and the next resume asks TopPanelView to sync the economy for the time
        // spent away.
        if(pause)
        {
            _didPause = pause;
            _gameModel.SaveUserData();
        }
        else if(_didPause)
        {
            _didPause = false;
            TopPanelView.instance.SyncOfflineEconomic();
        }
    }

    /// <summary>
    /// Hides the loading screen first, then applies the subscription, which saves and raises
    /// VipPurchaseCompleted only if the flag changed, then shows the success notice.
    /// </summary>
    public void OnPurchaseCompleted()
    {
        _loadingScreen.SetActive(false);
        SetSubscription(true);
        GameUIManager.instance.NotifyPurchase(true);
    }

    /// <summary>
    /// Hides the loading screen and shows the failure notice; the subscription state is left
    /// unchanged.
    /// </summary>
    public void OnPurchaseFailed()
    {
        _loadingScreen.SetActive(false);
        Debug.LogError("Purchase failed cause: ");
        GameUIManager.instance.NotifyPurchase(false);
    }
}

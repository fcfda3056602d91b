/*
 * Shows the current map's tiles as level buttons in a grid panel. UpdateGallery halts any fill in
 * progress and destroys the existing buttons. It then starts a coroutine that sorts every map cell
 * by earned stars and then by Order, and creates one button per cell with a short real-time pause
 * between them. _allTiles mirrors the buttons created so far and backs GetButtonOf. Button clicks
 * go to TopPanelView, VIP popup requests are raised again as VipPopupShown, and the close button
 * raises Closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Game.BELBEREL_Engine.Scripts.Data;
using Assets.Scripts;
using ColorGarden;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.Scripts.Model;
using Game.Scripts.UI;
using Game.Scripts.UI.GameTopPanel;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class GalleryUI : MonoSingleton<GalleryUI>, IGalleryView, IVipPopupEvent {
    private const float TimeBetweenTileCreation = 0.03f;

    [Inject] private IUserModel _userModel;

    [Header("Prefabs:")]
    [SerializeField] private LevelButton _levelButtonPrefab;

    [Header("Ref. to objects:")]
    [SerializeField] private GameObject _panel;
    [SerializeField] private Transform _gridContainer;

    [Header("Buttons:")]
    [SerializeField] private Button _closeButton;
    
    private List<LevelButton> _allTiles;

    public event Action<string> VipPopupShown;
    public event Action Closed;

    /// <summary>
    /// Searches only the buttons created so far. While the fill coroutine is still running, or for
    /// coordinates with no button, FirstOrDefault yields null before .transform is read.
    /// </summary>
    public RectTransform GetButtonOf(Vector2Int coords) {
        return _allTiles.FirstOrDefault(b => b.Coords == coords).transform as RectTransform;
    }

    public void UpdateGallery() {
        StopAllCoroutines();
        ClearGrid();
        FillGrid(GameLogic.instance.GameModel.CurrentMapData);
    }

    public void SetActive(bool value) {
        _panel.gameObject.SetActive(value);
    }

    protected override void Awake() {
        base.Awake();
        InitiallizeGallery();
        AddEventHandlersToButtons();
    }

    protected override void InternalInit() {
    }

    protected override void InternalOnDestroy() {
    }

    private void InitiallizeGallery() {
        _allTiles = new List<LevelButton>();
    }

    private void AddEventHandlersToButtons() {
        _closeButton.onClick.AddListener(OnCloseButtonClick);
    }

    private void ClearGrid() {
        // Destroy is deferred to the end of the frame, so the children stay in place and indexing
        // up to childCount visits each one.
        for (int i = 0; i < _gridContainer.childCount; i++) {
            Destroy(_gridContainer.GetChild(i).gameObject);
        }

        _allTiles.Clear();
    }

    private void FillGrid(MapData mapData) {
        if (mapData == null) {
            throw new InvalidOperationException($"Could fill {nameof(GalleryUI)}'s grid container: " +
                $"{nameof(mapData)} is {mapData}");
        }
        
        // Stopping first keeps a single fill coroutine adding to _allTiles at a time.
        StopAllCoroutines();
        StartCoroutine(FillGridInternal());
        
        IEnumerator FillGridInternal() {
            // Cells come in GetCoords order, with x outer and y inner. Each cell is keyed with its
            // map name so that tile states can be looked up during sorting.
            var tileCompareKeys = GetCoords(mapData._tiles).Select(c => new TileCompareKey {
                Data = mapData._tiles[c.x, c.y],
                Coords = c,
                MapId = mapData.Name,
            }).ToList();
            // List.Sort is not stable, so tiles with equal stars and equal Order may come out in
            // any order.
            tileCompareKeys.Sort(new TileComparer());

            foreach (var key in tileCompareKeys) {
                TileMapData tileData = mapData._tiles[key.Coords.x, key.Coords.y];

                LevelButton levelButton = CreateTile(tileData, key.Coords, mapData.Name);
                _allTiles.Add(levelButton);

                // The real-time wait ignores Time.timeScale. At 0.03 s per tile, a 100-tile map
                // takes about 3 s to fill.
                yield return new WaitForSecondsRealtime(TimeBetweenTileCreation);
            }
        }
    }

    private LevelButton CreateTile(TileMapData tileData, Vector2Int tileCoords, string mapName) {
        TileState state = GameLogic.instance.GameModel.GetTileState(mapName, tileCoords);
        int maxStars = GameLogic.instance.GameModel.GetRecommendedStarsAmountForLevel(tileData, state);
        // The button shows as a locked VIP tile only when the tile is VIP and the user has no VIP
        // subscription.
        bool isVip = tileData.IsVIP && !_userModel.IsVIPSubscribed;

        LevelButton lb = Instantiate(_levelButtonPrefab, _gridContainer);
        lb.SetStarProgression(state.EarnedStars, maxStars);
        lb.Initialize(
            TileImageProvider.instance.GetTileImage(mapName, tileCoords),
            tileCoords,
            isVip, 
            state.IsBoughtByEnergy,
            tileData.EnergyCost);
        lb.LevelSelected += LevelButtonOnLevelSelected;
        lb.ShowVipPopup += LevelButtonOnVipPopupShown;

        return lb;
    }

    /// <summary>
    /// Yields every index pair of the array. A 2×3 array gives (0,0), (0,1), (0,2), (1,0), (1,1),
    /// (1,2).
    /// </summary>
    private IEnumerable<Vector2Int> GetCoords(TileMapData[,] tiles2DArray) {
        for (int x = 0; x < tiles2DArray.GetLength(0); x++) {
            for (int y = 0; y < tiles2DArray.GetLength(1); y++) {
                yield return new Vector2Int(x, y);
            }
        }
    }

    private void LevelButtonOnVipPopupShown(string triggerName) {
        VipPopupShown?.Invoke(triggerName);
    }

    private void LevelButtonOnLevelSelected(Vector2Int coords) {
        TopPanelView.instance.TryGoToTile(coords, false);
    }

    private void OnCloseButtonClick() {
        Closed?.Invoke();
    }

    private class TileCompareKey {
        public TileMapData Data;
        public Vector2Int Coords;
        public string MapId;
    }

    /// <summary>
    /// More stars sort first, then lower Order; equal stars and Order compare as equal.
    /// </summary>
    private class TileComparer : IComparer<TileCompareKey> {
        public int Compare(TileCompareKey t1, TileCompareKey t2) {
            // Tile states are fetched anew on every comparison, twice each time.
            TileState state1 = GameLogic.instance.GameModel.GetTileState(t1.MapId, t1.Coords);
            TileState state2 = GameLogic.instance.GameModel.GetTileState(t2.MapId, t2.Coords);

            // Only the sign matters to Sort. A 3-star tile comes before a 1-star one, whatever
            // their Order.
            if (state1.EarnedStars > state2.EarnedStars) return -2;
            if (state1.EarnedStars < state2.EarnedStars) return 2;
            if (t1.Data.Order > t2.Data.Order) return 1;
            return t1.Data.Order < t2.Data.Order ? -1 : 0;
        }
    }
}

/*
 * Scene singleton that prepares game data at startup and relays navigation and progress signals.
 * Awake builds an id-to-block dictionary from BlockManager's metadata for TileMapDrawer, then
 * casts the injected model to GameModel and initializes it from _gameData. Start subscribes to the
 * model's map-loaded event, whose handler updates the world title, starts TileManager's map load
 * and saves the map id. The other methods only raise events or forward to the model.
 */
using System;
using System.Collections.Generic;
using ColorGarden;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Model;
using JellyTools.Utils;
using UnityEngine;
using Zenject;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.BELBEREL_Engine.Scripts.EtoE2Migration;

namespace Assets.Scripts
{
    public class GameLogic : MonoSingleton<GameLogic>, IGameLogicView
    {
        [SerializeField] public TextAsset _gameData;
        public WorldAccess[] WorldsAccess;

        [Inject] private IWorldNavigationBarView _worldNavigationBarView;
        [Inject] private IGameModel _injectedGameModel;

        private GameModel _gameModel;
        public GameModel GameModel => _gameModel;
        
        public event Action<Vector2Int, bool> LoadTileRequest;

		public event Action DecorationsCompleted;
		/// <summary>
		/// Static, so subscribers stay attached across instances until they unsubscribe.
		/// </summary>
		public static event Action<int,TileBlockView> StarsPrizeReached;
		
		[Serializable]
		public class WorldAccess
		{
			public string Id;
			public TextAsset JsonAsset;
		}

		private void InitMapAndBlocks()
        {
            BlockContainerData blocksContainer = new BlockContainerData();
            blocksContainer._blocks = new Dictionary<int, BlockData>();
            foreach (var block in BlockManager.instance.BlocksMetadata)
            {
                // Dictionary.Add throws if two metadata entries share an id.
                blocksContainer._blocks.Add(block.Id, block);
            }
            
            TileMapDrawer.SetBlockContainer(blocksContainer);
            
            // The cast throws InvalidCastException if the injected model is not a GameModel.
            // Because this runs from Awake, it relies on the injection having happened before
            // Awake.
            _gameModel = (GameModel) _injectedGameModel;
            
            _gameModel.Init(_gameData);
        }
        
		protected override void Awake()
        {
            base.Awake();

            InitMapAndBlocks();
        }

        protected override void InternalInit()
        {
        }

        protected override void InternalOnDestroy()
        {
        }

        /// <summary>
        /// Only raises LoadTileRequest; the loading itself is left to its subscribers.
        /// </summary>
        public void LoadTile(Vector2Int levelPlacement, bool spendEnergy = false)
        {
            LoadTileRequest?.Invoke(levelPlacement, spendEnergy);
        }

        private void OnMapDataLoaded(MapDescription map)
        {
            GameUIManager.instance.WorldNavBarTitel = map.name;
            StartCoroutine(TileManager.instance.LoadMap(_gameModel.CurrentMapData, false));
            GameManager.instance.SaveLastMapLoaded(map.id);
        }

        public void NavigateWorld(NavigationButtonSign direction)
        {
            // Direction values other than Left and Right do nothing.
            switch (direction)
            {
                case NavigationButtonSign.Left: 
                    _gameModel.LoadPrevWorld();
                    break;
                case NavigationButtonSign.Right: 
                    _gameModel.LoadNextWorld();
                    break;
            }
        }

        public void TriggerDecorationsComplete()
        {
	        DecorationsCompleted?.SafeInvoke();
        }

      
        public void TriggerStarsPrizeReach(int amount, TileBlockView lastBlock)
        {
	        StarsPrizeReached?.SafeInvoke(amount,lastBlock);
        }

        private void Start()
        {
            _gameModel.OnMapDataIsLoaded += OnMapDataLoaded;
        }
    }
}

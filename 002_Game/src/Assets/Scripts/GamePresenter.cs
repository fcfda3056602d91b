/*
 * Declares three contracts. IGameLogicView exposes the game model, raises tile-load requests with
 * coordinates and a flag, and accepts world navigation plus decoration and star-prize triggers.
 * ITileManager announces when a map has loaded. ILoadingScreenView adds a shown state and a
 * processing display to an animated view.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Model;
using UnityEngine;

namespace Assets.Scripts
{
    public interface IGameLogicView
    {
        GameModel GameModel { get; }
        event Action<Vector2Int, bool> LoadTileRequest;
        void NavigateWorld(NavigationButtonSign direction);
        void TriggerDecorationsComplete();
        void TriggerStarsPrizeReach(int amount, TileBlockView lastBlock);
    }

    public interface ITileManager
    {
        event Action MapLoaded;
    }
}

namespace ColorGarden
{
    public interface ILoadingScreenView : IAnimatedView
    {
        bool IsShown { get; }
        void ShowProcessing();
    }
}

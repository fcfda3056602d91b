/*
 * Tutorial view of the tile back button exposing its RectTransform.
 */
using Game.BELBEREL_Engine.Scripts.Common;
using UnityEngine;

namespace Game.Scripts.UI.Game
{
    public interface ITileBackButtonTutorial : IView
    {
        RectTransform Transform { get; }
    }
}

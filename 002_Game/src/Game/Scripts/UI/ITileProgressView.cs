/*
 * Tile progress view: sets star progress as a float, adds stars with optional animation, and
 * prepares AtoB data for a star flying from a transform.
 */
using Assets.Game.BELBEREL_Engine.Scripts.Data;
using Game.BELBEREL_Engine.Scripts.Common;
using Infra.AtoB;
using UnityEngine;

namespace Game.Scripts.UI
{
    public interface ITileProgressView : IView
    {
        void SetStarsProgress(float value);
        void AddStars(int amount, bool animate = false);
        AtoBDataExtended PrepareDataToAnimate(int starIndex, Transform startFlyPlace);
    }
}

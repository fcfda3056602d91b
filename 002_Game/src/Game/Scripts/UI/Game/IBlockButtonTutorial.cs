/*
 * Tutorial view of a block button: click event, completion, selection and active state, and its
 * RectTransform.
 */
using System;
using UnityEngine;

namespace Game.Scripts.UI.Game
{
    public interface IBlockButtonTutorial
    {
        event Action Clicked;
        bool IsCompleted { get; }
        bool IsActiveAndEnabled { get; }
        bool IsSelected { get; }
        RectTransform RectTransform { get; }
    }
}

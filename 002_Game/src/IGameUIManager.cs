/*
 * Game UI contract: awaitable cancellable level-complete animation, decoration hint, gradient
 * color, top-panel stars, star arrival and exit.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public interface IGameUIManager
{
    event Action<int> StarArrived;

    Task ShowLevelCompleteAnimation(CancellationToken stopToken);
    void ShowDecorationHint(bool isShow);
    void SetGradientBottomColor(Color gradient);
    void UpdateTopPanelStars(int count);
    void ExitGame();
}

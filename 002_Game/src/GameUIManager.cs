/*
 * Runs the game screen's shared UI: it switches between screen states, tweens the bottom gradient
 * colour, plays the level-complete celebration and purchase notices, and toggles the back buttons.
 * Start hooks GameLogic's decorations-completed and map-loaded events. ShowLevelCompleteAnimation
 * wraps the celebration coroutine in an awaitable Task that a CancellationToken can end early.
 */
using System;
using System.Collections;
using System.Threading;
using System.Threading.Tasks;
using Assets.Scripts;
using ColorGarden;
using ColorGarden.Lobby.Views;
using Core.HyperEngine.Scripts.Engine;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.Scripts.Model;
using Game.Scripts.UI.GameTopPanel;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class GameUIManager : MonoSingleton<GameUIManager>, IGameUIManager {
    [Header("Configurations")]
    [SerializeField] private float _levelCelebrationDuration = 2.3f;

    [Inject] IBottomPanelView _bottomPanelView;
    [Inject] IWorldNavigationBarView _worldNavigationBar;
    [Inject] IGalleryView _levelsGrid;
    [Inject] IUserModel _userModel;

    [Header("Friends")]
    [SerializeField] RectTransform _toolbar = null;
    [SerializeField] Button[] _backButtons;
    [SerializeField] GameObject _vipPanel = default;
    [SerializeField] UIAppearance _vipButtonAppearance = default;
    [SerializeField] GameObject _levelCompletedStroke = default;
    [SerializeField] UIAppearance _levelUpTextAppearance = default;
    [SerializeField] UIAppearance _decorationsPanelAppearance = default;
    [SerializeField] TextMeshProUGUI _addDecorationLabel = default;
    [SerializeField] UIAppearance _purchaseCompletedAppearance = default;
    [SerializeField] UIAppearance _purchaseFailedAppearance = default;
    [SerializeField] Image _gradientBackground;
    [SerializeField] ShareButton _shareButton;
    [SerializeField] Color _gradientNormal;
    [SerializeField] Color _gradientlevelCompleted;
    [SerializeField] Color _gradientVIP;
    [SerializeField] Color _gradientReward;
    [SerializeField] Color _gradientNoPlays;

    public event Action<ScreenStates> GameSceneChanged;
    public event Action<ScreenStates> BackButtonClicked;
    public event Action<int> StarArrived;
    
    public ScreenStates CurrentState { get; private set; }

    /// <summary>
    /// Holds the state that was active before the latest SetState call.
    /// </summary>
    private ScreenStates _prevState;
    
    /// <summary>
    /// Write-only; forwards the value to the navigation bar's notify indicator.
    /// </summary>
    public bool IsNextWorldAvailable { set => _worldNavigationBar.IsVisibleNotifyIndicator = value; }
    public string WorldNavBarTitel { get => _worldNavigationBar.WorldTitle; set => _worldNavigationBar.WorldTitle = value; }

    private void Start()
    {
        _levelUpTextAppearance.gameObject.SetActive(false);

        GameLogic.instance.DecorationsCompleted += OnDecorationsCompleted;
        GameLogic.instance.GameModel.OnMapDataIsLoaded += OnMapDataIsLoaded;
        SetGradientBottomColor(_gradientNormal);

        if (PlayerProgression.FirstLaunch)
        {
            _prevState = ScreenStates.Game;
        }

        _prevState = ScreenStates.World;

        updateAllStars();
    }

    public void ShowDecorationHint(bool isShow)
    {
        _decorationsPanelAppearance.Show(isShow);
    }

    private void OnMapDataIsLoaded(MapDescription map)
    {
        _levelsGrid.UpdateGallery();
    }
    
    public void SetGradientBottomColor(Color color)
    {
        // The start colour is read once, so the tween blends from whatever was showing when the
        // call was made.
        var currentColor = _gradientBackground.material.GetColor("_ColorDark");
        // Cancels any tween running on this GameObject, so a new colour request replaces an
        // unfinished one instead of competing with it.
        LeanTween.cancel(gameObject);
        // Blends over one second with cubic easing, writing the material's _ColorDark on each
        // update.
        LeanTween.value(gameObject, 0, 1, 1f)
            .setEaseInOutCubic()
            .setOnUpdate(val =>
            {
            _gradientBackground.material.SetColor("_ColorDark", Color.Lerp(currentColor, color, val));
        });
    }

    public void ExitGame()
    {
        _levelCompletedStroke.SetActive(false);
    }

    public void NotifyPurchase(bool success)
    {
        StartCoroutine(PurchaseNotification(success));
    }
    
    /// <summary>
    /// Realtime waits keep the notice working even when Time.timeScale is 0. The notice stays
    /// visible for 1.6 seconds, then gets 1 second for its hide animation before the object is
    /// deactivated.
    /// </summary>
    private IEnumerator PurchaseNotification(bool success)
    {
        UIAppearance appearanceObj = success ?  _purchaseCompletedAppearance : _purchaseFailedAppearance;
        appearanceObj.gameObject.SetActive(true);
        appearanceObj.Show(true);
        yield return new WaitForSecondsRealtime(1.6f);
        appearanceObj.Show(false);
        yield return new WaitForSecondsRealtime(1f);
        appearanceObj.gameObject.SetActive(false);
    }

    public void SetState(ScreenStates state)
    {
        // Recorded before the switch, so it keeps the old state even when the new state is the
        // same.
        _prevState = CurrentState;

        switch (state)
        {
            case ScreenStates.World:
                SetGradientBottomColor(_gradientNormal);
                // On the world screen the VIP button is shown only to users without a VIP
                // subscription.
                _vipButtonAppearance.Show(!_userModel.IsVIPSubscribed);
                PlayerProgression.SavePlayerProgress();
                break;
            case ScreenStates.Game:
                _vipButtonAppearance.Show(false);
                break;
        }
        
        CurrentState = state;
        GameSceneChanged?.SafeInvoke(state);
        // The level-up text is hidden 0.1 seconds after every state change.
        StartCoroutine(DelayedShowGameUI());
    }

    private IEnumerator DelayedShowGameUI()
    {
        yield return new WaitForSecondsRealtime(.1f);
        _levelUpTextAppearance.Show(false);
    }

    public async Task ShowLevelCompleteAnimation(CancellationToken stopToken)
    {
        // Completed by whichever comes first: cancellation sets false and the end of the
        // celebration sets true, and TrySetResult makes the later call do nothing. Cancellation
        // only ends the wait; the coroutine keeps running.
        TaskCompletionSource<bool> task = new TaskCompletionSource<bool>();
        CancellationTokenRegistration register = stopToken.Register(() =>
        {
            task.TrySetResult(false);
        });
        
        SetGradientBottomColor(_gradientlevelCompleted);
        StartCoroutine(TransitionToDecorationCelebration(() =>
        {
            task.TrySetResult(true);
        }));

        await task.Task;
        SetGradientBottomColor(_gradientNormal);
        // The registration is disposed after the wait, so the token no longer calls into this
        // task.
        register.Dispose();
    }
    
    /// <summary>
    /// Editor context-menu helper that moves the last coin accumulation date back two hours, logs
    /// the new date and saves.
    /// </summary>
    [ContextMenu("DO")]
    public void Do()
    {
        var save = PlayerProgression.GetPlayerProgress();
        save.GameWealth.PaidCoins.LastAccumulationCoinsDate -= TimeSpan.FromHours(2);
        Debug.LogError(save.GameWealth.PaidCoins.LastAccumulationCoinsDate);
        PlayerProgression.SavePlayerProgress();
    }

    private void OnDecorationsCompleted()
    {
        StartCoroutine(LevelCompletedCelebration());
    }

    public void UpdateTopPanelStars(int count)
    {
        StarArrived?.Invoke(count);
    }

    public void updateAllStars()
    {
        // Reads stars from PlayerProgression rather than from the injected models.
        int stars = PlayerProgression.GetPlayerProgress().StarsCollected;
        TopPanelView.instance.SetStars(stars);
    }
    
    private IEnumerator TransitionToDecorationCelebration(Action completeAction = null)
    {
        yield return LevelCompletedCelebration();
        completeAction?.Invoke();
    }

    /// <summary>
    /// With defaults, the stroke grows from 0.8 to full scale in 0.4 seconds during a 2.3-second
    /// hold. It then shrinks back in 0.3 seconds and is hidden after a further 0.4, about 2.7
    /// seconds in all. These waits use scaled time.
    /// </summary>
    private IEnumerator LevelCompletedCelebration()
    {
        _levelUpTextAppearance.getTextAdapter().text = "非常好!";
        _levelUpTextAppearance.gameObject.SetActive(true);
        _levelUpTextAppearance.Show(true);
        _levelCompletedStroke.transform.localScale = Vector3.one * 0.8f;

        _levelCompletedStroke.SetActive(true);

        LeanTween.scale(_levelCompletedStroke, Vector3.one, 0.4f).setEaseOutCirc();

        yield return new WaitForSeconds(_levelCelebrationDuration);

        LeanTween.scale(_levelCompletedStroke, Vector3.one * 0.8f, 0.3f).setEaseInCirc();

        yield return new WaitForSeconds(0.4f);

        _levelCompletedStroke.SetActive(false);
    }
    
    protected override void InternalInit()
    {
    }

    protected override void InternalOnDestroy()
    {
    }
    
    /// <summary>
    /// Affects every button in _backButtons; EnableBackButtons reverses it.
    /// </summary>
    public void DisableBackButtons()
    {
        foreach (Button backButton in _backButtons)
        {
            backButton.interactable = false;
        }
    }

    public void EnableBackButtons()
    {
        foreach (Button backButton in _backButtons)
        {
            backButton.interactable = true;
        }
    }
}

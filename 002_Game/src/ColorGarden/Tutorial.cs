using System.Collections;
using System.Linq;
using Assets.Scripts;
using ColorGarden.TileBuilder;
using Game.Scripts.UI.Game;
using UnityEngine;
using Zenject;

namespace ColorGarden
{
    /// <summary>
    /// First-launch tutorial on tile (3, 2): the hand points at each block button of the first
    /// layer and at its blocks to colour, then at the back button; finishing is reported.
    /// </summary>
    public class Tutorial : MonoSingleton<Tutorial>
    {
        [Inject] private IBlockSelectorTutorial _blockSelector;
        [Inject] private ITileBackButtonTutorial _backButton;

        [SerializeField] private TutorialTipHand _tipHand;

        private IBlockButtonTutorial _guidedButton;
        private int _guidedBlockId;

        public bool IsInTutorial { get; private set; }

        private TutorialScreenBlocker ScreenBlocker => MainUI.instance.TutorialBlocker;

        /// <summary>
        /// Only a first launch, with no saved progress, is in the tutorial.
        /// </summary>
        public void InitializeTutorial()
        {
            IsInTutorial = PlayerProgression.FirstLaunch;
        }

        public void StartTutorial()
        {
            ScreenBlocker.Clicked += ScreenBlockerOnClicked;
            StartCoroutine(TutorialRoutine());
        }

        private IEnumerator TutorialRoutine()
        {
            var gameModel = GameLogic.instance.GameModel;
            yield return new WaitUntil(() => _blockSelector.GetTileButtons().Any(button => button.IsActiveAndEnabled));

            // Each block type of the first layer: the hand points at its button, with the screen
            // blocked, then at its blocks one by one until the type is done.
            while (gameModel.CurrentLevelState.CompletedHight < 1)
            {
                var buttons = _blockSelector.GetTileButtons();
                _guidedButton = buttons.FirstOrDefault(button => !button.IsCompleted);
                if (_guidedButton == null)
                {
                    _tipHand.SetTipActive(false);
                    yield return null;
                    continue;
                }

                // The buttons keep the order of the layer's block groups.
                var state = gameModel.CurrentLevelState;
                _guidedBlockId = gameModel.GetCurrentTileData(state.Coords.x, state.Coords.y)
                    .GetTileBlocksOrdered(state.CompletedHight)[buttons.IndexOf(_guidedButton)].Key;
                ScreenBlocker.SetActive(true);
                _tipHand.SetTipOn(_guidedButton.RectTransform.position, 0, Vector3.zero);
                // Each wait also ends when leaving the tile destroys its views, so the loop guides
                // again on the reopened tile.
                yield return new WaitUntil(() => _guidedButton.IsSelected || (Object)_guidedButton == null);
                ScreenBlocker.SetActive(false);

                while (!_guidedButton.IsCompleted && (Object)_guidedButton != null)
                {
                    var block = BlockManager.instance.GetHighlightedTiles().FirstOrDefault(tile => !tile.IsColored);
                    if (block != null)
                    {
                        _tipHand.SetTipOn(block.transform.position, 0, Vector3.zero);
                        yield return new WaitUntil(() => block.IsColored || block == null);
                    }
                    else
                    {
                        yield return null;
                    }
                }
            }

            _guidedButton = null;
            _tipHand.SetTipOn(_backButton.Transform.position, 0, Vector3.zero);
            yield return new WaitUntil(() => GameUIManager.instance.CurrentState == ScreenStates.World);
            FinishTutorial();
        }

        /// <summary>
        /// A tap on the blocked screen presses the button the hand points at.
        /// </summary>
        private void ScreenBlockerOnClicked()
        {
            if (_guidedButton != null)
            {
                _blockSelector.PressBlockWithId(_guidedBlockId);
            }
        }

        private void FinishTutorial()
        {
            IsInTutorial = false;
            _tipHand.SetTipActive(false);
            ScreenBlocker.SetActive(false);
            ScreenBlocker.Clicked -= ScreenBlockerOnClicked;
            AnalyticsManager.SendTutorialFinishedEvent();
        }

        protected override void InternalInit()
        {
        }

        protected override void InternalOnDestroy()
        {
        }
    }
}

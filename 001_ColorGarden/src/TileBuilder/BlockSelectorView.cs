/*
 * Builds and shows the strip of block buttons. SetButtons destroys the previous buttons, creates
 * one per info in list order, keys them by block id and forwards their clicks as
 * BlockButtonClicked with that id. SelectButton, MarkCompleted and PressBlockWithId then look
 * buttons up by id. Showing and hiding go through an optional UIAppearance component, either
 * animated or immediate.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.UI.Game;

namespace ColorGarden.TileBuilder
{
    public class BlockSelectorView : MonoBehaviour, IBlockSelector, IBlockSelectorTutorial
    {
        [SerializeField] private BlockButton _blockButtonPrefab;
        [SerializeField] private RectTransform _blockButtonContainer;

        /// <summary>
        /// Keyed by block id. If one list holds a duplicate id, only the last button stays in this
        /// map, while both remain in the container.
        /// </summary>
        private Dictionary<int, BlockButton> _blockButtons =
            new Dictionary<int, BlockButton>();
         
        public event Action<int> BlockButtonClicked;

        public void SetActive(bool isActive)
        {
            Show(isActive, false);
        }

        public void SetActiveAnimated(bool isActive)
        {
            Show(isActive, true);
        }

        private void Start()
        {
            var appearance = GetComponent<UIAppearance>();
            if (appearance != null)
            {
                // When a UIAppearance is present, the panel is shifted up by 0.75 world units once
                // at start.
                appearance.transform.Translate(Vector3.up * .75f);
            }
        }

        private void Show(bool isActive, bool isAnimated = true)
        {
            // When hiding with animation, the object stays active so UIAppearance can play the
            // hide; in every other case the active state is set at once.
            if (isAnimated == false || isActive)
            {
                gameObject.SetActive(isActive);
            }
            
            var appearance = GetComponent<UIAppearance>();
            if (appearance != null)
            {
                appearance.Show(isActive, isAnimated);
            }
        }

        public void SetButtons(List<BlockButtonInfo> buttonsInfos)
        {
            ClearButtons();

            foreach (var buttonInfo in buttonsInfos)
            {
                var button =
                    Instantiate(_blockButtonPrefab, _blockButtonContainer);
                // IndexOf searches the list for each button to get the position used for the
                // number label; with duplicate entries it returns the first match.
                button.InitBlockTile(buttonInfo.BlockData, buttonsInfos.IndexOf(buttonInfo));

                button.IsPriceVisible = buttonInfo.Price > 0;
                button.Price = buttonInfo.Price;
                button.IsCompleted = buttonInfo.IsCompleted;
                
                // The lambda captures this iteration's button and info, so each click first
                // scrolls the strip if needed and then reports its own block id.
                button.Clicked += () =>
                {
                    MoveScrollerIfButtonOutOfScreen(button);
                    BlockButtonClicked?.Invoke(buttonInfo.BlockData.Id);
                };

                _blockButtons[buttonInfo.BlockData.Id] = button;
            }

            var position = _blockButtonContainer.anchoredPosition;
            // Every rebuild puts the container back at 200 units, undoing any earlier scroll.
            position = new Vector2(200, position.y);
            _blockButtonContainer.anchoredPosition = position;
        }

        public void SelectButton(int blockId)
        {
            foreach (var kv in _blockButtons)
            {
                kv.Value.IsSelected = kv.Key == blockId;
            }
        }

        public void MarkCompleted(int blockId)
        {
            if (_blockButtons.TryGetValue(blockId, out var button))
            {
                button.IsCompleted = true;
            }
        }

        public void Clean()
        {
            ClearButtons();
        }

        public void PressBlockWithId(int blockId)
        {
            if (_blockButtons.TryGetValue(blockId, out var button))
            {
                // Passing null works because BlockButton.OnPointerClick ignores the event data;
                // this runs the same scroll-and-notify path as a real tap.
                button.OnPointerClick(null);
            }
        }

        public List<IBlockButtonTutorial> GetTileButtons()
        {
            return _blockButtons.Values.Cast<IBlockButtonTutorial>().ToList();
        }

        private void ClearButtons()
        {
            foreach (Transform child in _blockButtonContainer)
            {
                // Destroy is deferred to the end of the frame, so the old children remain under
                // the container until then.
                Destroy(child.gameObject);
            }

            _blockButtons.Clear();
        }

        private void MoveScrollerIfButtonOutOfScreen(BlockButton blockButton)
        {
            var buttonTransform = blockButton.GetComponent<RectTransform>();

            // Compares the button's world x position with Screen.width. Past the right edge, the
            // container slides left by 1.2 button widths over 0.3 seconds; a 100-wide button, for
            // example, moves it 120 units.
            if (buttonTransform.transform.position.x > Screen.width)
            {
                LeanTween.moveLocalX(_blockButtonContainer.gameObject,
                        _blockButtonContainer.transform.localPosition.x - buttonTransform.sizeDelta.x * 1.2f, 0.3f)
                    .setEaseOutBack();
            }
        }
    }
}

/*
 * A clickable block tile in the selector strip. It shows the block's sprite, a one-based index and
 * an optional price or VIP label, and it switches colors and a check mark through its IsSelected
 * and IsCompleted setters. Clicks from the event system, or a direct call to OnPointerClick, raise
 * Clicked.
 */
using Assets.Scripts;
using Game.Scripts.UI.Game;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ColorGarden.TileBuilder
{
    public class BlockButton : MonoBehaviour, IPointerClickHandler, IBlockButtonTutorial
    {
        /// <summary>
        /// Setting this updates the check mark, the index label and the info circle color, as well
        /// as the stored flag.
        /// </summary>
        public bool IsCompleted
        {
            get => _isCompleted;
            set => SetCompleted(value);
        }

        public bool IsActiveAndEnabled => isActiveAndEnabled;

        public bool IsSelected
        {
            get => _isSelected;
            set => SetSelected(value);
        }

        public RectTransform RectTransform => transform as RectTransform;

        [Header("Image links")]
        [SerializeField] private Image _tileImage;
        [SerializeField] private Image _selectedFrame;
        [SerializeField] private Image _infoCircle;

        [Header("Text links")]
        [SerializeField] private TextMeshProUGUI _intexLabel;
        [SerializeField] private TextMeshProUGUI _priceLabel;

        [Header("Object links")]
        [SerializeField] private GameObject _priceContainer;
        [SerializeField] private GameObject _checkMark;

        [Header("Colors")]
        [SerializeField] private Color _selectedColor;
        [SerializeField] private Color _unselectedColor;

        [SerializeField] private Color _completedColor;
        [SerializeField] private Color _uncompletedColor;
        [SerializeField] private Color _premiumColor;

        public event Action Clicked;

        /// <summary>
        /// Write-only. It formats with group separators and no decimals; for example, 12500 shows
        /// as "12,500" under an English culture.
        /// </summary>
        public long Price {set => _priceLabel.text = value.ToString("N0");}

        public bool IsPriceVisible {set => _priceContainer.SetActive(value);}

        private bool _isCompleted;
        private bool _isSelected;

        public void InitBlockTile(BlockData blockData, int index)
        {
            // A VIP block shows the price container with "V.I.P" text in the premium color; for
            // other blocks the container and label are left as they are here.
            if(blockData.IsVIP)
            {
                _priceContainer.SetActive(true);
                _priceLabel.color = _premiumColor;
                _priceLabel.text = "V.I.P";
            }

            _tileImage.sprite = blockData.GetRandomSprite();

            // The caller passes a zero-based index, so the first button reads "1".
            _intexLabel.text = (index + 1).ToString();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Clicked?.Invoke();
        }

        private void SetSelected(bool selected)
        {
            _selectedFrame.color = selected ? _selectedColor : _unselectedColor;

            _isSelected = selected;
        }

        private void SetCompleted(bool isCompleted)
        {
            _checkMark.SetActive(isCompleted);
            // A completed block hides its number and shows the check mark in its place.
            _intexLabel.gameObject.SetActive(!isCompleted);
            _infoCircle.color = isCompleted ? _completedColor : _uncompletedColor;

            _isCompleted = isCompleted;
        }
    }
}

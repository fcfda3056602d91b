/*
 * Popup asking the player to spend energy to colour a tile. Callers set the energy cost, a
 * render-texture preview and the tile's coordinates. Its close and submit buttons raise Closed and
 * Submitted, with listeners added once in Awake.
 */
using System;
using Core.HyperEngine;
using Game.BELBEREL_Engine.Scripts.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.Lobby.Views.Popups
{
    public class SpentEnergyForColorTilePopup : MonoBehaviour, ISpentEnergyForColorTilePopup
    {
        public event Action Closed;
        public event Action Submitted;

        [Header("Buttons:")]
        [SerializeField] private Button _closeButton;
        [SerializeField] private Button _submitButton;
        
        [Header("Texts:")]
        [SerializeField] private TextMeshProUGUI _energyCount; 
        
        [Header("Images:")]
        [SerializeField] private RawImage _tilePreviewImage;
       
        [Header("Data:")]
        [SerializeField] private Vector2Int _tileCoord;
        
        public void SetEnergyCount(int count)
        {
            // A count of 3 shows as "x3".
            _energyCount.text = "x" + count;
        }
        
        public void SetPreviewTileImage(RenderTexture texture)
        {
            // The preview shows the RenderTexture object it is given, so whatever later renders
            // into that texture appears in the popup.
            _tilePreviewImage.texture = texture;
        }

        public void SetTileCoord(Vector2Int coord)
        {
            _tileCoord = coord;
        }
        
        public void SetActive(bool isActive)
        {
            // The label is changed only when the popup is being shown, after the GameObject has
            // been activated.
            gameObject.SetActive(isActive);
            
            if (isActive)
            {
                JniSdk.ModifyUILabelText(transform, "SubmitButton/PaintText", "砖块");
            }
        }
        
        private void Awake()
        {
            AddEventHandlersToButtons();
        }

        private void AddEventHandlersToButtons()
        {
            _closeButton.onClick.AddListener(TilePopupOnCloseButtonClicked);
            _submitButton.onClick.AddListener(TilePopupOnSubmitButtonClicked);
        }
        
        private void TilePopupOnCloseButtonClicked() => Closed?.Invoke();

        private void TilePopupOnSubmitButtonClicked() => Submitted?.Invoke();
    }
}

/*
 * Map tile view built on DraggbleObject. Clicks reach the Clicked event only when no drag is
 * underway, and its drag methods pan through the Panner singleton. It also stores a grid
 * placement, toggles a VIP lock object, and hands out an animated coin placed at the harvesting
 * icon. That coin is destroyed along with the tile.
 */
using Game.Scripts.Game;
using Assets.Scripts;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Game.BELBEREL_Engine.Scripts.Common
{
    public class TileView : DraggbleObject
    {
        public bool IsShown { get; private set; } = false;

        public bool IsHighlighted { get; private set; }
        public bool IsCompletedLevel;
        [SerializeField] public RawImage tileTexture;
        public GameObject HarvestingCoinIcon
        {
            get
            {
                // Each read moves the coin to the icon's current world position and activates it
                // before returning it.
                _animatedCoin.transform.position = _harvestingCoinIcon.transform.position;
                _animatedCoin.SetActive(true);
                return _animatedCoin;
            }
        }

        [SerializeField] private Image _hitTestImage;
        [SerializeField] private GameObject _vipLock;
        [SerializeField] private GameObject _animatedCoinPrefub;
        [SerializeField] private GameObject _harvestedCoinPin;
        [SerializeField] private GameObject _harvestingCoinIcon;
        private Vector2Int _placement;
        private GameObject _animatedCoin;

        private void Start()
        {
            // Pixels with alpha below 0.1 ignore raycasts, so only the visible tile shape takes
            // touches.
            _hitTestImage.alphaHitTestMinimumThreshold = 0.1f;
        }

        public void SetVIPState(bool locked)
        {
            _vipLock.SetActive(locked);
        }

        public void SetPlacement(int x, int y)
        {
            _placement = new Vector2Int(x, y);
        }

        
        public Vector2Int Placement => _placement;

        public void SetHarvestingPinInfoVisible(bool ready)
        {
        }
        
        public override void OnPointerClick(PointerEventData eventData)
        {
            // _isInDrag is set while panning, so releasing the pointer after a pan does not count
            // as a click.
            if (!_isInDrag)
            {
                base.OnPointerClick(eventData);
            }
        }

        /// <summary>
        /// Hides the base method rather than overriding it, so it does not replace the base hover handler.
        /// </summary>
        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            Panner.instance.StopDragCoroutine();
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            
            if(Panner.instance != null)
            {
                Panner.instance.Pan(eventData.delta);
                _isInDrag = true;
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            _isInDrag = false;
        }

        private void OnDestroy()
        {
            Destroy(_animatedCoin);
        }
    }
}

/*
 * Shows one block of a tile grid. Init stores the block data, colored sprite, index and position,
 * then Show picks the empty or colored look and drops the view into place. Highlighted, uncolored
 * blocks forward clicks and held-button entries to the base events. ColorIt switches the block to
 * its colored sprite at the position given earlier through SetColorPosition. On enable the view
 * shrinks to zero and grows back after Init, with a delay staggered by its grid coordinate.
 */
using Assets.Scripts;
using Assets.Scripts.UI;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.BELBEREL_Engine.Scripts.EtoE2Migration;
using Game.BELBEREL_Engine.Scripts.Data.Types;
using Game.Scripts.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Game.BELBEREL_Engine.Scripts.Common
{
    public class TileBlockView : DraggbleObject
    {
        [SerializeField] 
        private Image _tileImage = default;
        public int DecorationLevel => this.Coord.y;

        [SerializeField] private TextAdapter _text = default;
        [SerializeField] private Color _hintColor = Color.yellow;
        [SerializeField] private AnimationCurve _movementCurve = default;
        
        [SerializeField] 
        private RectTransform _bigAnchor = default;
        
        [SerializeField] 
        private RectTransform _regularAnchor = default;
        
        [SerializeField] 
        private Image _raycastImage = default;
        

        /// <summary>
        /// FormerlySerializedAs makes data serialized under "Completed" load into this field.
        /// </summary>
        [FormerlySerializedAs("Completed")]
        [HideInInspector]
        public bool IsColored = false;

        private bool _isInitialized;

        private Sprite _coloredSprite;

        private BlockData _blockData;

        public int Id => _blockData.Id;

        public bool IsActive
        {
            get => this.gameObject.activeInHierarchy;
            set => this.gameObject.SetActive(value);
        }

        public bool IsHighlighted { get; private set; }

        public Vector3Int Coord { get; set; }

        private bool CanColored => IsHighlighted && !IsColored;

        private int _blockIndex;
        private Vector3 _colorPosition;
        /// <summary>
        /// Animate starts the view this many units above its target and eases it down over this
        /// duration.
        /// </summary>
        private float _animationDuration = .45f;
        private float _animationDistance = 60f;

        private void Start()
        {
            _tileImage.transform.localScale = Vector3.one * 1.02f;
            // Pixels with alpha below 0.1 ignore raycasts, so touches on transparent corners do
            // not hit this block.
            _raycastImage.alphaHitTestMinimumThreshold = 0.1f;
        }
        
        public void Show()
        {
            if (IsColored)
            {
                ShowColored();
            }
            else
            {
                ShowUncolored();
            }

            Animate();
        }

        private void ShowColored()
        {
            _tileImage.sprite = _coloredSprite;

            _text.gameObject.SetActive(false);

            _tileImage.SetNativeSize();

            // Above layer 0, the raycast image takes the empty sprite of matching size and is
            // hidden, so it no longer catches pointer hits.
            if (DecorationLevel != 0)
            {
                _raycastImage.sprite = _blockData.Size == BlockSizeType.OneByOne
                    ? BlockManager.instance.EmptyTile
                    : BlockManager.instance.Empty2x2Tile;
                
                _raycastImage.gameObject.SetActive(false);
            }
        }

        private void ShowUncolored()
        {
            // Both images share the empty sprite for the block size, so the hit area matches what
            // is drawn.
            _tileImage.sprite = _raycastImage.sprite = _blockData.Size == BlockSizeType.OneByOne
                ? BlockManager.instance.EmptyTile
                : BlockManager.instance.Empty2x2Tile;

            _tileImage.SetNativeSize();
            
            _raycastImage.gameObject.SetActive(true);
            
            if (_blockData.Size == BlockSizeType.TwoByTwo)
            {
                // SetNativeSize above resets the size, so doubling after it gives a 2x2 block
                // twice its sprite's native size.
                _tileImage.rectTransform.sizeDelta *= 2;
                _text.rectTransform.anchoredPosition = _bigAnchor.anchoredPosition;
            }
            else
            {
                _text.transform.localScale = Vector3.one;
                _text.rectTransform.anchoredPosition = _regularAnchor.anchoredPosition;
            }

            // Labels are one-based: index 0 shows "1".
            _text.text = (_blockIndex + 1).ToString();
        }

        public bool ColorIt()
        {
            if (!IsColored)
            {
                // This call must come before IsColored is set. SetHighlight returns early on
                // colored blocks, so otherwise the hint color would stay.
                SetHighlight(false);

                IsColored = true;

                _tileImage.sprite = _coloredSprite;
                
                if (DecorationLevel != 0) 
                {
                    _raycastImage.gameObject.SetActive(false);
                }
                
            
                _tileImage.SetNativeSize();

                _text.gameObject.SetActive(false);

                // _colorPosition is a zero vector unless SetColorPosition ran first.
                this.transform.localPosition = _colorPosition;

                Animate();
                return true;
            }

            // The block was already colored, so nothing changes and the caller gets false.
            return false;
        }


        public override void OnPointerClick(PointerEventData eventData)
        {
            // Setting this flag makes the base OnDrag skip panning until OnEndDrag clears it.
            _pointerOverNotDraggbleArea = true;
            if (CanColored)
            {
                base.OnPointerClick(eventData);
            }
        }
        
        public override void OnPointerEnter(PointerEventData eventData)
        {
            _pointerOverNotDraggbleArea = true;
            if (CanColored)
            {
                base.OnPointerEnter(eventData);
            }
        }

        public void SetHighlight(bool enable)
        {
            // Colored blocks keep their current color and highlight state.
            if (IsColored) return;
            IsHighlighted = enable;
            _tileImage.color = IsHighlighted ? _hintColor : Color.white;
        }

        private void Animate()
        {
            // The current position is the landing point. The view jumps 60 units up and tweens its
            // local y back down along the movement curve.
            var target = this.transform.localPosition;
            var start = target + Vector3.up * _animationDistance;
            this.transform.localPosition = start;
            LeanTween.moveLocalY(gameObject, target.y, _animationDuration).setEase(_movementCurve);
        }

        public void Init(int index, Vector3 pos, BlockData data, Sprite completedSprite, bool completed = false)
        {
            _blockData = data;
            _coloredSprite = completedSprite;
            IsColored = completed;
            _blockIndex = index;
            this.transform.localPosition = pos;

            // This is set before Show so that DelayedAppearance can stop waiting.
            _isInitialized = true;

            Show();
        }

        public void SetColorPosition(Vector3 colorPos)
        {
            _colorPosition = colorPos;
        }

        private void OnEnable()
        {
            transform.localScale = Vector3.zero;
            StartCoroutine(DelayedAppearance());
        }

        System.Collections.IEnumerator DelayedAppearance()
        {
            yield return new WaitUntil(() => _isInitialized);
            // Blocks further along x and z appear later. For example, Coord (2, 0, 3) waits 0.15 s
            // of unscaled time.
            yield return new WaitForSecondsRealtime((Coord.x + Coord.z) * .03f);
            LeanTween.scale(gameObject, Vector3.one, .5f).setEaseOutExpo();
        }
    }
}

/*
 * Base class for draggable UI pieces. A pointer click raises Clicked, and entering with the left
 * mouse button held raises PointerDown. Drags pan the view through the Panner singleton.
 * Subclasses set _pointerOverNotDraggbleArea to stop a drag from panning, and OnEndDrag clears
 * that flag along with _isInDrag. Event subscribers are dropped when the object is destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.BELBEREL_Engine.Scripts.Common
{
    public class DraggbleObject : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerClickHandler
    {
        protected bool _isInDrag;
        protected bool _pointerOverNotDraggbleArea;

        public event Action<DraggbleObject> Clicked;
        public event Action<DraggbleObject> PointerDown;

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            this.Clicked.SafeInvoke(this);
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            // This fires only while the left button is down, so sweeping a held press across
            // pieces reports each piece the pointer enters.
            if (Input.GetMouseButton(0))
            {
                this.PointerDown.SafeInvoke(this);
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            Panner.instance.StopDragCoroutine();
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (Panner.instance == null || _pointerOverNotDraggbleArea)
            {
                return;
            }
            
            _isInDrag = true;
            Panner.instance.Pan(eventData.delta);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (Panner.instance.IsOverflowMaxDistance) return;
            if (!_pointerOverNotDraggbleArea) Panner.instance.SmoothlyEndDrag(eventData);
            _isInDrag = false;
            _pointerOverNotDraggbleArea = false;
        }
        
        protected virtual void Show(bool value) { }

        private void OnDestroy()
        {
            Clicked = null;
            PointerDown = null;
        }
    }
}

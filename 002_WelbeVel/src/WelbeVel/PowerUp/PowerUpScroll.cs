/*
 * Pooled scroll list of power-ups whose elements pass their pointer drags back to it. Each gesture
 * goes either to the scroll view or to a floating DragItem. A drag starts as a scroll. Once enough
 * upward movement builds up, it switches to Item state, shows DragItem and hands the rest of the
 * gesture to it. The scroll view must be an ExternalInputScrollRect so that its drag methods can
 * be driven by hand.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using WelbeVel.Equipment;
using WelbeVel.UI;

namespace WelbeVel.PowerUp
{
    public class PowerUpScroll : PooledScrollRect<PowerUpItem, MenuPart<PowerUpItem>>
    {
        protected ExternalInputScrollRect _customScrollRect;

        public enum DragState
        {
            None,
            ScrollRect,
            Item,
        }

        public PowerUpScrollItem Prefab;
        public DragPart DragItem;

        protected DragState dragState;

        protected RectTransform _dragRect;
        protected float scrollDrag;
        protected float itemDrag;

        public Action<ItemData> OnDragStarted;
        public Action OnDragEnded;

        protected Vector2 offset;

        protected override UnityEngine.UI.ScrollRect _scrollRect
        {
            get => base._scrollRect;
            set
            {
                base._scrollRect = value;
                // This direct cast throws InvalidCastException if any other ScrollRect type is
                // assigned.
                _customScrollRect = (ExternalInputScrollRect)value;
            }
        }

        public override void Initialize()
        {
            if(initialized)
            {
                return;
            }
            base.Initialize();
            // The template is set after base initialization. The initialized guard makes repeat
            // calls do nothing.
            Template = Prefab;
            DragItem.gameObject.SetActive(false);
        }

        protected override void OnNewElement(MenuPart<PowerUpItem> element)
        {
            // Every new pooled element reports its drag events to this scroll.
            element.SetDragCallbacks(BeginDrag, EndDrag, Drag);
        }

        public void BeginDrag(MenuPart<PowerUpItem> element, PointerEventData eventData)
        {
            scrollDrag = 0;
            itemDrag = 0;
            // Every drag starts as a scroll and may become an item drag later in Drag.
            dragState = DragState.ScrollRect;
            _customScrollRect.BeginDrag(eventData);
        }

        public void EndDrag(PointerEventData eventData)
        {
            if (dragState == DragState.ScrollRect)
            {
                _customScrollRect.EndDrag(eventData);
            }

            // DragItem.EndDrag runs even when the gesture never reached Item state.
            OnDragEnded?.Invoke();
            DragItem.EndDrag(eventData);
        }

        public void Drag(PointerEventData eventData)
        {
            if (dragState == DragState.ScrollRect)
            {
                // Only frames moving more than 3 units upward count, and the total never
                // decreases. With deltas of 10 per frame, the total reaches 40 > 35 on the fourth
                // frame and the item drag starts.
                if (eventData.delta.y > 3)
                {
                    itemDrag += Mathf.Abs(eventData.delta.y);
                }

                if (itemDrag > 35)
                {
                    DragItem.gameObject.SetActive(true);
                    DragItem.BeginDrag(eventData);
                    dragState = DragState.Item;
                }
                else
                {
                    _customScrollRect.Drag(eventData);
                }
            }
            else
            {
                // Once in Item state, the scroll view no longer gets movement, and
                // ScrollRect.EndDrag is skipped at release.
                DragItem.Drag(eventData);
            }
        }
    }
}

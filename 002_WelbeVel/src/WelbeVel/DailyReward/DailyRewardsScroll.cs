/*
 * Shows the daily reward items as a pooled scrolling list and can jump its content to a given
 * item. Drags that start on an item are forwarded to a custom scroll rect, so the list still
 * scrolls when the drag begins on an item. Assigning the scroll rect also caches it as an
 * ExternalInputScrollRect for the drag handlers.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WelbeVel.DailyReward
{
    public class DailyRewardsScroll : PooledScrollRect<DailyRewardScrollItemData, MenuPart<DailyRewardScrollItemData>>
    {
        protected override ScrollRect _scrollRect
        {
            get => base._scrollRect;
            set
            {
                base._scrollRect = value;
                // The explicit cast throws if the assigned rect is not an ExternalInputScrollRect,
                // so the scene must use that component.
                _customScrollRect = (ExternalInputScrollRect) value;
            }
        }

        protected ExternalInputScrollRect _customScrollRect;
        public DailyRewardsScrollItem Prefab;

        public override void Initialize()
        {
            if (initialized) return;
            base.Initialize();
            Template = Prefab;
        }

        private Vector3 pos = Vector3.zero;

        public void FocusOnElement(int index)
        {
            var offset = -180;
            // With offset -180, x = -180*index + 90 - 200; for index 2 this gives -470.
            pos.x = index * offset - offset / 2 - 200;
            _scrollRect.content.localPosition = pos;
            // Zeroing velocity stops leftover inertia from moving the content away from the
            // position just set.
            _scrollRect.velocity = Vector2.zero;
        }


        protected override void OnNewElement(MenuPart<DailyRewardScrollItemData> element)
        {
            // Each new pooled element reports its drag events to this list's handlers.
            element.SetDragCallbacks(BeginDrag, EndDrag, Drag);
        }

        public void BeginDrag(MenuPart<DailyRewardScrollItemData> element, PointerEventData eventData)
        {
            _customScrollRect.BeginDrag(eventData);
        }

        public void EndDrag(PointerEventData eventData)
        {
            _customScrollRect.EndDrag(eventData);
        }

        public void Drag(PointerEventData eventData)
        {
            _customScrollRect.Drag(eventData);
        }
    }
}

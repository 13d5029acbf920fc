/*
 * Shows upgrade cards in a pooled scroll list, sorted by Value from highest to lowest. Each
 * element's drag callbacks lead here. A drag first scrolls the list through
 * ExternalInputScrollRect, and once enough upward movement builds up it becomes an item drag,
 * announced through OnDragStarted. Selecting a card removes it from the list data, previews it on
 * the parent EquipmentUpgradeMenu, then redraws the list and clears the selection.
 */
using UnityEngine;
using UnityEngine.UI;

using WelbeVel.Pirates;
using WelbeVel.Pirates.XP;
using WelbeVel.Prototyping;

using UnityEngine.EventSystems;

namespace WelbeVel.Prototyping
{
    public class UpgradeCardScroll : PooledScrollRect<UpgradeCard, MenuPart<UpgradeCard>>
    {
        EquipmentUpgradeMenu equipmentUpgradeMenu;

        public enum DragState
        {
            None,
            ScrollRect,
            Item
        }

        public UpgradeCardScrollItem Prefab;
        ExternalInputScrollRect _customScrollRect;

        DragState dragState;

        RectTransform _dragRect;
        protected Vector2 offset = new Vector2();

        UpgradeCard curItem;

        public System.Action<UpgradeCard> OnDragStarted;
        public System.Action OnDragEnded;

        protected override void OnEnable()
        {
            base.OnEnable();
            equipmentUpgradeMenu = GetComponentInParent<EquipmentUpgradeMenu>();
        }

        protected override UnityEngine.UI.ScrollRect _scrollRect
        {
            get
            {
                return base._scrollRect;
            }
            set
            {
                base._scrollRect = value;
                // This cast throws if the assigned scroll rect is not an ExternalInputScrollRect,
                // which the drag forwarding below needs.
                _customScrollRect = (ExternalInputScrollRect)value;
            }
        }

        public override void Initialize()
        {
            if (initialized) return;
            base.Initialize();
            Template = Prefab;
        }

        protected override void OnSelected(MenuPart<UpgradeCard> obj)
        {
            base.OnSelected(obj);

            // The index has to be read while the element still maps to this entry. UpdateElements
            // then rebuilds the shown items from the shortened list.
            _scrollListData.RemoveAt(obj.GetIndex());
            equipmentUpgradeMenu.PreviewUpgrade(obj.CurPart);

            UpdateElements(_scrollListData);
            ResetSelection();
        }

        protected override void OnDeselected(MenuPart<UpgradeCard> obj)
        {
            base.OnDeselected(obj);
        }

        protected override void OnRefresh() { }

        private float scrollDrag;
        private float itemDrag;

        protected override void SortElements()
        {
            _scrollListData.Sort((x, y) => y.Value.CompareTo(x.Value));
        }

        protected override void OnNewElement(MenuPart<UpgradeCard> element)
        {
            element.SetDragCallbacks(BeginDrag, EndDrag, Drag);
        }

        public void BeginDrag(MenuPart<UpgradeCard> element, PointerEventData eventData)
        {
            scrollDrag = 0;
            itemDrag = 0;
            curItem = element.CurPart;
            // Every drag starts as a list scroll. The state leaves ScrollRect only through Drag.
            dragState = DragState.ScrollRect;
            _customScrollRect.BeginDrag(eventData);
        }

        public void EndDrag(PointerEventData eventData)
        {
            // After a switch to Item the scroll rect no longer receives drag events, so its
            // EndDrag is skipped. dragState keeps its value until the next BeginDrag.
            if (dragState == DragState.ScrollRect)
                _customScrollRect.EndDrag(eventData);

            if (OnDragEnded != null)
                OnDragEnded();
        }

        public void Drag(PointerEventData eventData)
        {
            if (dragState == DragState.ScrollRect)
            {
                // Only upward events larger than 3 count. For example, steady deltas of 5 reach 40
                // on the eighth event and pass 35, which switches to an item drag. From then on
                // Drag does nothing, and the list stays where it stopped.
                if (eventData.delta.y > 3)
                    itemDrag += Mathf.Abs(eventData.delta.y);
                if (itemDrag > 35)
                {
                    if (OnDragStarted != null)
                        OnDragStarted(curItem);

                    dragState = DragState.Item;
                }
                else _customScrollRect.Drag(eventData);
            }
        }
    }
}

/*
 * One card in the upgrade scroll list: it shows its level and rarity icon and tells presses apart
 * from drags. Pointer down starts a per-frame coroutine that adds up movement. Past a threshold,
 * that coroutine switches the item into dragging through the onDragStarted and onDragging
 * callbacks. Pointer up then does one of three things: it ends the drag, ignores a press cancelled
 * with escape, or toggles selection. An escape handler stays registered for each press and is
 * removed on pointer up.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using WelbeVel.Pirates;
using WelbeVel.Prototyping;

using UnityEngine.EventSystems;

namespace WelbeVel.Prototyping
{
    public class UpgradeCardScrollItem : MenuPart<UpgradeCard>
    {
        [Header("Item Properties")]
        public GameObject Holder;
        public Image Icon;
        public Image RarityBorder;

        public GameObject LevelContainer;
        public Text Level;

        PartScroll _rect;

        Color opaqueColor = new Color { r = 1f, g = 1f, b = 1f, a = 1f };
        Color opacityColor = new Color { r = 1f, g = 1f, b = 1f, a = 0.25f };
        private bool pointerDown;
        private bool escapeCanceled;
        private bool dragging;
        private float dragValue;

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        public override void SetPart(UpgradeCard part)
        {
            base.SetPart(part);
            RefreshLabels();
        }

        public override void SetPart(UpgradeCard part, List<UpgradeCard> allData, int placement)
        {
            base.SetPart(part, allData, placement);
        }

        public override void RefreshLabels()
        {
            if(curPart != null)
            {
                // A Value of zero or less hides the level and leaves the icon unchanged. A
                // positive Value also serves as the rarity used to pick the sprite for the card's
                // slot.
                if(curPart.Value > 0)
                {
                    LevelContainer.SetActive(true);
                    Level.text = curPart.Value.ToString();
                    Icon.sprite = EquipmentItem.GetItemSprite(curPart.Slot, (ItemRarity)curPart.Value);
                }
                else
                {
                    LevelContainer.SetActive(false);
                }
            }
        }

        public override void Select()
        {
            base.Select();
            // The base selection runs and is undone straight away, so the item does not stay
            // selected after a tap.
            Deselect();
        }

        public override void Deselect()
        {
            base.Deselect();
        }

        public override void OnPointerDown(PointerEventData eventData = null)
        {
            base.OnPointerDown(eventData);
            pointerDown = true;
            StartCoroutine(SetDraggedPosition(eventData));
            // Escape during a press marks it as cancelled and runs the pointer-up handling with no
            // event data, so the press neither selects nor deselects.
            Singleton<EscapeHandler>.Instance.Register(EscapeHandler.Priority.MenuMethod, () =>
            {
                escapeCanceled = true;
                OnPointerUp(null);
            });
        }

        public override void OnPointerUp(PointerEventData eventData = null)
        {
            base.OnPointerUp(eventData);
            // dragging is still true at this point, because the coroutine clears it only on its
            // next step after pointerDown goes false.
            if (dragging)
            {
                if (onDragEnded != null)
                {
                    onDragEnded(eventData);
                }
            }
            else if (escapeCanceled)
            {
                escapeCanceled = false;
            }
            else if (!Selected)
            {
                Select();
            }
            else
            {
                DoDeselect();
            }
            Interactable = true;
            pointerDown = false;
            Singleton<EscapeHandler>.Instance.UnRegister(EscapeHandler.Priority.MenuMethod, true);
        }

        protected virtual IEnumerator SetDraggedPosition(PointerEventData eventData)
        {
            while (pointerDown)
            {
                if (!dragging)
                {
                    // Squared movement is read from the event data passed at pointer down and
                    // added up. For example, a delta of (3,3) adds 18, so a second such frame
                    // reaches 36 and starts the drag.
                    dragValue += eventData.delta.sqrMagnitude;
                    if (dragValue > 20)
                    {
                        dragging = true;
                        // Interaction is switched off for the drag and switched back on in
                        // OnPointerUp.
                        Interactable = false;
                        if (onDragStarted != null)
                            onDragStarted(this, eventData);
                    }
                }
                if (dragging)
                {
                    onDragging(eventData);
                }
                yield return new WaitForEndOfFrame();
            }
            // These reset only after the press ends, so the next press counts from zero.
            dragging = false;
            dragValue = 0;
            yield return null;
        }
    }
}

/*
 * List element for one power-up that shows its icon and stored amount and tells a tap from a drag.
 * Pressing starts a coroutine that adds up squared pointer deltas each frame. Past 20, the item
 * becomes non-interactable, raises onDragStarted and then forwards every later frame to
 * onDragging. Releasing ends the drag if one started and otherwise toggles selection. The escape
 * handler registered on press can end the press without changing selection.
 */
using System.Collections;
using WelbeVel.UI;
using UnityEngine.EventSystems;
using UnityEngine;

namespace WelbeVel.PowerUp
{
    public class PowerUpScrollItem : MenuPart<PowerUpItem>
    {
        protected bool pointerDown;
        private bool escapeCanceled;
        private bool dragging;
        private float dragValue;

        public override void SetPart(PowerUpItem powerUpItem)
        {
            base.SetPart(powerUpItem);

            var item = PowerUpManager.GetPowerUpInfo(powerUpItem);
            // The icon is applied only when Graphic is an Image. The text shows the saved amount.
            if (Graphic != null && Graphic is UnityEngine.UI.Image)
            {
                ((UnityEngine.UI.Image)Graphic).sprite = powerUpItem.Icon;
            }

            if (Text != null)
            {
                Text.text = item.Amount.ToString();
            }
        }

        public override void OnPointerDown(PointerEventData eventData = null)
        {
            base.OnPointerDown(eventData);

            pointerDown = true;

            StartCoroutine(SetDraggedPosition(eventData));

            // Registered under 14 on press and removed under 14 on release. The callback sets
            // escapeCanceled, so OnPointerUp skips the selection toggle.
            Singleton<EscapeHandler>.Instance.Register(14, () =>
            {
                escapeCanceled = true;
                OnPointerUp();
            });
        }

        public override void OnPointerUp(PointerEventData eventData = null)
        {
            base.OnPointerUp(eventData);

            // Order matters here: a drag wins over an escape, and both win over the select toggle.
            if (dragging)
            {
                onDragEnded?.Invoke(eventData);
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

            // Restores the interactability that the drag start turned off.
            Interactable = true;
            pointerDown = false;

            Singleton<EscapeHandler>.Instance.UnRegister(14, true);
        }

        protected virtual IEnumerator SetDraggedPosition(PointerEventData eventData)
        {
            while (pointerDown)
            {
                if (!dragging)
                {
                    // Squared magnitude is used, so one frame with delta (3, 4) adds 25 and starts
                    // the drag at once.
                    dragValue += eventData.delta.sqrMagnitude;
                    if (dragValue > 20)
                    {
                        dragging = true;
                        Interactable = false;
                        onDragStarted?.Invoke(this, eventData);
                    }
                }

                if (dragging)
                {
                    onDragging(eventData);
                }

                yield return new WaitForEndOfFrame();
            }

            // Drag state is cleared only after release, so the next press starts from zero.
            dragging = false;
            dragValue = 0;
            yield return null;
        }
    }
}

/*
 * Turns UI pointer events on the map into MissionMapEvents touch, drag, pinch and release calls,
 * ignoring all input while a menu is open.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MissionMap
{
    public class MissionMapTouchPanel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        /// <summary>
        /// Once two fingers pinch, single-finger drags are ignored until pointer up with exactly
        /// one touch.
        /// </summary>
        bool pinching = false;
        bool disableTouchPanel = false;

        protected void OnEnable()
        {
            WelbeVel.UI.MenuManager.Instance.OnMenuChanged += OnMenuChanged;
        }

        protected void OnDisable()
        {
            WelbeVel.UI.MenuManager.Instance.OnMenuChanged -= OnMenuChanged;
        }

        protected void OnMenuChanged(WelbeVel.UI.MenuInfo menuInfo)
        {
            // A non-null menu means a menu is open, which blocks map input.
            disableTouchPanel = (!(menuInfo == null));
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (disableTouchPanel) return;

            // Two touches pinch; three or more send nothing.
            if (Input.touchCount == 2)
            {
                pinching = true;
                MissionMapEvents.MapPinch(Input.GetTouch(0), Input.GetTouch(1));
            }
            else if (Input.touchCount < 2 && !pinching)
            {
                MissionMapEvents.MapDrag(eventData.position, eventData.delta);
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (disableTouchPanel) return;

            MissionMapEvents.MapTouch(eventData.position);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (disableTouchPanel) return;

            if (Input.touchCount == 1)
            {
                pinching = false;
            }
            MissionMapEvents.MapRelease(eventData.position);
        }
    }
}

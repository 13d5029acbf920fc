using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WelbeVel.UI
{
    /// <summary>
    /// One effect of a UIButton. The button hands it its parts, calls Ini once in its Awake, and
    /// then forwards each notification the behaviour opted into through advancedSettings.
    /// Subclasses override the notifications they react to.
    /// </summary>
    public abstract class ButtonBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Which UIButton notifications reach this behaviour. Selection always does.
        /// </summary>
        [System.Serializable]
        public class AdvancedSettings
        {
            public bool UseInteractable = true;
            public bool UsePointerClick = true;
            public bool UsePointerDown = true;
            public bool UsePointerUp = true;
            public bool UsePointerEnter = true;
            public bool UsePointerExit = true;
        }

        public AdvancedSettings advancedSettings = new AdvancedSettings();

        public UIButton UIButton { get; set; }
        public Graphic Graphic { get; set; }
        public Transform Target { get; set; }
        public RectTransform Rect { get; set; }
        public Text Text { get; set; }

        /// <summary>
        /// Runs after the button has assigned the parts above.
        /// </summary>
        public virtual void Ini()
        {
        }

        public virtual void OnSelected()
        {
        }

        public virtual void OnInteractable(bool value)
        {
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }
    }
}

/*
 * Fires the configured tutorial event when this UI element is clicked, ignoring clicks while no
 * tutorial menu manager instance exists.
 */
using WelbeVel;
using UnityEngine.EventSystems;
namespace WelbeVel.Tutorial
{
    public class TutorialButton : TutorialEvent, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            if (TutorialMenuManager.Instance == null)
                return;

            TriggerEvent();
        }
    }
}

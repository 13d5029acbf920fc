/*
 * Turns a chosen event type into a call on the tutorial menu manager singleton. The call fires
 * when the hotkey is pressed in Update, or when a subclass such as the click handler invokes it.
 * TutorialID is used only by the open and close events, and the parent-closing and history flags
 * apply only to opening.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace WelbeVel.Tutorial
{
    public class TutorialEvent : MonoBehaviour
    {

        [TutorialName]
        public string TutorialID;
        public EventType eventType;
        public KeyCode hotkey;
        public bool closeParentMenu = true;
        public bool saveMenuToHistory = true;


        protected virtual void TriggerEvent()
        {
            switch (eventType)
            {
                case EventType.OpenTutorial:
                    TutorialMenuManager.Instance.OpenMenu(TutorialID, closeParentMenu, saveMenuToHistory);
                    break;
                case EventType.ContinueTutorial:
                    TutorialMenuManager.Instance.ContinueTutorial();
                    break;
                case EventType.CloseTutorial:
                    TutorialMenuManager.Instance.CloseMenu(TutorialID);
                    break;
                case EventType.CloseCurrentTutorial:
                    TutorialMenuManager.Instance.CloseCurrentMenu();
                    break;
            }
        }


        /// <summary>
        /// Runs every frame on each enabled instance, so all instances sharing a hotkey fire on the
        /// same key press.
        /// </summary>
        public void Update()
        {
            if (Input.GetKeyDown(hotkey))
            {
                TriggerEvent();
            }
        }

        public enum EventType
        {
            OpenTutorial,
            ContinueTutorial,
            CloseTutorial,
            CloseCurrentTutorial,
        }
    }
}

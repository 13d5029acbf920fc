/*
 * Base for mission map pop-ups: opening shows MenuRoot and raises MissionMapEvents.OpenMenu, while
 * Yes and No only hide it; subclasses override these methods to add behaviour.
 */
using UnityEngine;

namespace MissionMap
{
    public class MissionMapMenu : MonoBehaviour
    {
        public GameObject MenuRoot;

        public virtual void OnMenuYes()
        {
            MenuRoot.SetActive(false);
        }

        public virtual void OnMenuNo()
        {
            MenuRoot.SetActive(false);
        }

        protected virtual void OnOpenMenu(Transform item)
        {
            MenuRoot.SetActive(true);
            MissionMapEvents.OpenMenu();
        }

        protected virtual void OnOpenMenu()
        {
            MenuRoot.SetActive(true);
            MissionMapEvents.OpenMenu();
        }
    }
}

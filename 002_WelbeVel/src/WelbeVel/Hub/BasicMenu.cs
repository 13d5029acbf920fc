/*
 * When enabled, gives every IMenuData component under Menu, including inactive ones, this menu's
 * MenuData.
 */
using UnityEngine;

namespace WelbeVel.Hub
{
    public class BasicMenu : MonoBehaviour
    {
        public MenuBaseData MenuData;
        public GameObject Menu;

        protected IMenuData IMenuData;

        protected virtual void OnEnable()
        {
            var children = Menu.GetComponentsInChildren<IMenuData>(true);
            foreach (var child in children)
            {
                child.MenuData = MenuData;
            }
        }
    }
}

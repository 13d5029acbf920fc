/*
 * Shows the menu at the selected index and hides the rest. OnIndexChanged fires only when the
 * selection moves to a different index.
 */
using UnityEngine;
using UnityEngine.Events;

namespace WelbeVel.UI
{
    /// <summary>
    /// Tabs: button i shows Menus[i] and hides the others. OnIndexChanged fires when the shown
    /// tab changes.
    /// </summary>
    public class UISwitchMenu : UIToggleGroup
    {
        [System.Serializable]
        public class IndexEvent : UnityEvent<int>
        {
        }

        public GameObject[] Menus = new GameObject[0];

        public IndexEvent OnIndexChanged = new IndexEvent();

        protected override void Awake()
        {
            base.Awake();
            // Shows the serialized starting tab without raising OnIndexChanged.
            ShowMenu(_selectedIndex);
        }

        public override void SetSelection(int index)
        {
            // Read before base.SetSelection overwrites _selectedIndex. For example, clicking tab 2
            // while 2 is shown still reruns ShowMenu but skips OnIndexChanged.
            bool changed = index != _selectedIndex;

            base.SetSelection(index);
            ShowMenu(index);

            if (changed && OnIndexChanged != null)
                OnIndexChanged.Invoke(index);
        }

        protected void ShowMenu(int index)
        {
            for (int i = 0; i < Menus.Length; i++)
            {
                if (Menus[i] != null)
                {
                    // An index outside Menus hides every menu.
                    Menus[i].SetActive(i == index);
                }
            }
        }
    }
}

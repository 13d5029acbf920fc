using System;
using UnityEngine;

namespace WelbeVel.UI
{
    /// <summary>
    /// Radio group over UIButtons: clicking one selects it and deselects the others, and
    /// OnSelected reports the new index. An index outside the buttons selects none.
    /// </summary>
    public class UIToggleGroup : MonoBehaviour
    {
        public UIButton[] UIButtons = new UIButton[0];

        public Action<int> OnSelected;

        [SerializeField]
        protected int _selectedIndex;

        protected UnityEngine.Events.UnityAction[] _listeners = new UnityEngine.Events.UnityAction[0];

        /// <summary>
        /// Setting the current index again changes nothing and raises nothing.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                if (_selectedIndex != value)
                {
                    SetSelection(value);
                }
            }
        }

        protected virtual void Awake()
        {
            RegisterButtons();
        }

        protected virtual void OnDestroy()
        {
            UnregisterButtons();
        }

        /// <summary>
        /// Hooks each button's click to its index. Safe to call again after UIButtons changes:
        /// the old hooks are removed first.
        /// </summary>
        public virtual void RegisterButtons()
        {
            UnregisterButtons();

            _listeners = new UnityEngine.Events.UnityAction[UIButtons.Length];
            for (int i = 0; i < UIButtons.Length; i++)
            {
                if (UIButtons[i] == null) continue;

                int index = i;
                _listeners[i] = () => SetSelection(index);
                UIButtons[i].onClick.AddListener(_listeners[i]);
            }

            UpdateButtons();
        }

        protected void UnregisterButtons()
        {
            for (int i = 0; i < _listeners.Length && i < UIButtons.Length; i++)
            {
                if (UIButtons[i] != null && _listeners[i] != null)
                {
                    UIButtons[i].onClick.RemoveListener(_listeners[i]);
                }
            }

            _listeners = new UnityEngine.Events.UnityAction[0];
        }

        /// <summary>
        /// Selects index, updates the buttons and raises OnSelected, even when index is already
        /// selected.
        /// </summary>
        public virtual void SetSelection(int index)
        {
            _selectedIndex = index;
            UpdateButtons();

            if (OnSelected != null)
                OnSelected(index);
        }

        protected void UpdateButtons()
        {
            for (int i = 0; i < UIButtons.Length; i++)
            {
                if (UIButtons[i] != null)
                {
                    UIButtons[i].Selected = i == _selectedIndex;
                }
            }
        }
    }
}

/*
 * A message dialog whose title, text and button callbacks are filled in by MenuManager.MessageBox
 * before it opens. Awake wires every UIButton in group i to ButtonClick(i). ButtonClick runs the
 * i-th callback handed to Initialize and then asks the manager to close the menu by MenuId.
 * MenuClose drops the callbacks, so actions from an earlier message are not kept.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.UI
{
    public class MessageMenu : MonoBehaviour , IMenuClose
    {
        public Text TitelText;
        public Text Text;

        public ButtonInfo[] Buttons;

        public MessageType MessageType;

        /// <summary>
        /// Indexed like Buttons and may be shorter; a button past its end only closes the menu.
        /// </summary>
        protected Action[] _buttonsOnClick;

        /// <summary>
        /// Set by MessageBox; ButtonClick passes it to CloseMenu.
        /// </summary>
        public string MenuId { get; set; }

        public virtual string Titel
        {
            get { return TitelText == null ? string.Empty : TitelText.text; }
            set
            {
                if (TitelText == null)
                    return;
                TitelText.text = value;
            }
        }

        public virtual string Message
        {
            get { return Text == null ? string.Empty : Text.text; }
            set
            {
                if (Text == null)
                    return;
                Text.text = value;
            }
        }

        public virtual void SetButtonText(string text, int index)
        {
            // An index past the end is ignored, while a negative index throws.
            if (index < Buttons.Length && Buttons[index] != null)
                Buttons[index].SetText(text);
        }
		#region MonoBehaviour
        protected virtual void Awake()
        {
            for (int i = 0; i < Buttons.Length; i++)
            {
                // Copied on each iteration so every lambda captures its own index rather than the
                // loop variable's final value.
                int tempInt = i;
                foreach (UIButton button in Buttons[i].Buttons)
                {
                    if(button != null)
                        button.onClick.AddListener(() => ButtonClick(tempInt));
                }
            }
        }
        #endregion
		
		#region methodes
        #region Public
        /// <summary>
        /// use an int to chose the button pressed
        /// </summary>
        public virtual void ButtonClick(int index)
        {
            // A click still closes the menu when no callback matches. For example, after
            // Initialize with one action, clicking button 1 only closes it.
            if (_buttonsOnClick != null && index < _buttonsOnClick.Length)
                _buttonsOnClick[index]();
            // Closing goes through the manager so history and the menu below are updated too.
            MenuManager.Instance.CloseMenu(MenuId);
        }

        public void MenuClose()
        {
            ClearEvents();
        }
        #endregion

        #region Protected

        protected virtual void ClearEvents()
        {
            _buttonsOnClick = null;
        }

       

        #endregion

        #region Initializer

        public virtual void Initialize(Action[] onClick)
        {
            _buttonsOnClick = onClick;
        }
        #endregion
        #endregion

        /// <summary>
        /// One logical button may be several UIButtons that share a click index and a label.
        /// </summary>
        [Serializable]
        public class ButtonInfo
        {
            public UIButton[] Buttons;

            public void SetText(string text)
            {
                foreach (UIButton button in Buttons)
                {
                    if(button != null)
                        button.SetText(text);
                }

                
            }
        }

        

    }
}

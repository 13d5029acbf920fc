/*
 * Holds a list of TutorialInfo menus and opens or closes them by id or index. Awake registers at
 * most one MessageMenu per MessageType and deactivates every holder; Start records Time.timeScale
 * and opens StartupMenu. Each open applies that menu's TimeScale, and each close puts back the
 * value recorded in Start. SetMenuState toggles the holder, fires the menu's UnityEvents and calls
 * MenuOpen, MenuClose or MenuDisable through reflection on components implementing those
 * interfaces, while OnMenuChanged listeners hear of each change. A static Instance falls back to a
 * scene search when no manager has woken yet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using WelbeVel.UI;

namespace WelbeVel.Tutorial
{
    public class TutorialMenuManager : MonoBehaviour
    {
        public TutorialInfo[] Menus;                    // Menus to enable disable and count

        /// <summary>
        /// Receives the opened TutorialInfo, or null after CloseMenu, CloseCurrentMenu or
        /// CloseAllMenus.
        /// </summary>
        public Action<TutorialInfo> OnMenuChanged;      // change action

        /// <summary>
        /// Set by SetMenuState to whichever menu last changed state, so after a close it still
        /// points at the menu that was closed.
        /// </summary>
        public TutorialInfo currentMenu;                // current Menu

        [TutorialNameAttribute]                             // normal menus open when starting game
        public string StartupMenu;                      // startup menu that opens automatically

        [TutorialNameAttribute]                             // when window focues
        public string OutOfFocusMenu;                   // menu to show when game focuses out

        public bool IgnoreStartupMenu;                  // keeps focus on menu user is using when out of focus

        protected float resetTimeScale;                 // holds timeScale to reset when closing a menu
        protected bool started;                         // started so setFocus does not call early

        [NonSerialized]
        protected static TutorialMenuManager instance;

        /// <summary>
        /// Returns the manager that claimed the static field in Awake, or searches the scene on
        /// first access; the result is null when the scene has none.
        /// </summary>
        public static TutorialMenuManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<TutorialMenuManager>();
                }

                return instance;
            }
        }

        #region MessageWindow

        /// <summary>
        /// Keyed by MessageType; when several menus share a type, the first one in Menus is kept
        /// and the rest are skipped.
        /// </summary>
        protected Dictionary<MessageType, MessageWindowsInfo> messagesWindows = new Dictionary<MessageType, MessageWindowsInfo>();
        protected class MessageWindowsInfo
        {
            public string id;
            public MessageMenu messageMenu;
        }

        #endregion

        #region Mono

        protected virtual void Awake()       // setup open menu when game opens
        {
            // Only the first manager to wake claims the static instance; later ones keep working
            // but are not returned by Instance.
            if (instance == null)
            {
                instance = this;
            }

            // Collect messageMenus and save them
            for (int i = 0; i < Menus.Length; i++)
            {
                TutorialInfo menu = Menus[i];

                // Each Menus entry needs a Holder here, since it is read before the null check
                // further down.
                MessageMenu messageMenu = menu.Holder.GetComponent<MessageMenu>();
                if (messageMenu != null && !messagesWindows.ContainsKey(messageMenu.MessageType))
                {
                    MessageWindowsInfo messageWindowsInfo = new MessageWindowsInfo();
                    messageWindowsInfo.id = menu.Id;
                    messageWindowsInfo.messageMenu = messageMenu;

                    messagesWindows.Add(messageMenu.MessageType, messageWindowsInfo);
                }

                // Close all starting menus
                if (menu.Holder != null)
                {
                    // Every holder starts inactive, so after Start only StartupMenu is shown.
                    menu.Holder.gameObject.SetActive(false);
                }
            }
        }

        protected virtual void Start()                      // open starting menu 
        {
            // Lets OnApplicationFocus ignore focus events that arrive before Start.
            started = true;

            // save start time
            resetTimeScale = Time.timeScale;

            // open starting menu
            OpenMenu(StartupMenu);
        }

        /// <summary>
        /// Runs on both gaining and losing focus, since focusStatus is not read. It opens
        /// OutOfFocusMenu unless StartupMenu is the current menu and IgnoreStartupMenu is false.
        /// </summary>
        protected virtual void OnApplicationFocus(bool focusStatus)
        {
            if (!started)
            {
                return;
            }

            // if menu selected currently does not open new one
            if (currentMenu != null && !IgnoreStartupMenu && StartupMenu != string.Empty
                && currentMenu.Id == StartupMenu)
            {
                return;
            }

            // find menu to focus on
            int tutorialInfo = Array.FindIndex(Menus, delegate (TutorialInfo m)
            {
                return m.Id == OutOfFocusMenu;
            });

            OpenMenu(tutorialInfo);

            // set timescale of menu time scale
            if (tutorialInfo > 0 && tutorialInfo < Menus.Length && Menus[tutorialInfo] != null)
            {
                Time.timeScale = Menus[tutorialInfo].TimeScale;
            }
        }

        #endregion

        #region Public Functions
        /// <summary>
        /// Returns the first menu whose Id equals id, or null when none matches or Menus is null.
        /// </summary>
        public virtual TutorialInfo GetTutorialInfo(string id)
        {
            if (Menus == null)
            {
                return null;
            }

            return Array.Find(Menus, delegate (TutorialInfo m)
            {
                return m.Id == id;
            });
        }
        public virtual TutorialInfo OpenMenu(string id, bool closeParent = false, bool saveInHistory = true)
        {
            // Empty id yields null; an id not in Menus also yields null via index -1.
            if (id == string.Empty)
            {
                return null;
            }

            int tutorialInfo = Array.FindIndex(Menus, delegate (TutorialInfo m)
            {
                return m.Id == id;
            });

            return OpenMenu(tutorialInfo, closeParent, saveInHistory);
        }

        /// <summary>
        /// Opening does not close the menu that was open before, so its holder stays active.
        /// Opening "A" and then "B" leaves both shown, with currentMenu set to B and Time.timeScale
        /// set to B's TimeScale. Reopening the current menu returns it without firing events or
        /// changing the time scale.
        /// </summary>
        public virtual TutorialInfo OpenMenu(int index, bool closeParent = false, bool saveInHistory = true)
        {
            if (index < 0 || index >= Menus.Length)
            {
                return null;
            }

            // is the current menu
            if (currentMenu == Menus[index])
            {
                return currentMenu;
            }

            TutorialInfo tutorialInfo = Menus[index];

            // SetMenuState runs first so currentMenu is already updated when OnMenuChanged
            // listeners run.
            SetMenuState(tutorialInfo, MenuState.Open);

            // open menu message
            MenuChanged(tutorialInfo);

            // setup info for menu open
            Time.timeScale = tutorialInfo.TimeScale;

            return tutorialInfo;
        }

        // close info by ID
        public virtual void CloseMenu(string id)
        {
            // Empty id is ignored; an unknown id becomes -1, which the index overload ignores.
            if (id == string.Empty)
            {
                return;
            }

            CloseMenu(Array.FindIndex(Menus, delegate (TutorialInfo m)
            {
                return m.Id == id;
            }));
        }

        // close info by index
        public virtual void CloseMenu(int index)
        {
            if (index < 0 || index >= Menus.Length)
            {
                return;
            }

            // get menu name
            TutorialInfo tutorialInfo = Menus[index];
            // The holder is already inactive when SetMenuState later fires MenuClosed.
            tutorialInfo.Holder.gameObject.SetActive(false);

            // set Menu state
            SetMenuState(tutorialInfo, MenuState.Close);

            // turn down timescale
            Time.timeScale = resetTimeScale;

            // change menu
            MenuChanged(null);
        }

        /// <summary>
        /// Resets the time scale and notifies listeners with null, but leaves the current holder
        /// active and its MenuState unchanged.
        /// </summary>
        public virtual void CloseCurrentMenu()
        {
            // turn down timescale
            Time.timeScale = resetTimeScale;

            // change menu
            MenuChanged(null);
        }

        // closes all menus
        public virtual void CloseAllMenus()
        {
            // turn down timescale
            Time.timeScale = resetTimeScale;

            // The time scale is reset even when Menus is null.
            if (Menus == null)
            {
                return;
            }

            // Every menu with a holder gets the Close state, firing MenuClosed and MenuClose
            // whether it was open or not; currentMenu ends as the last such menu.
            foreach (TutorialInfo menu in Menus)
            {
                if (menu.Holder != null)
                {
                    SetMenuState(menu, MenuState.Close);
                }
            }

            // change menu
            MenuChanged(null);
        }

        /// <summary>
        /// Empty virtual hooks that subclasses can override.
        /// </summary>
        public virtual void StartTutorial()
        {

        }

        public virtual void ContinueTutorial()
        {

        }

        public virtual void TutorialComplete()
        {

        }

        #endregion

        #region Protected Functions
        protected virtual void SetMenuState(TutorialInfo menu, MenuState menuState)
        {
            // A null menu is ignored and leaves currentMenu as it was.
            if (menu != null)
            {
                currentMenu = menu;

                menu.MenuState = menuState;

                switch (menuState)
                {
                    case MenuState.Close:
                        InvokeMenuState(menu.MenuClosed);
                        menu.Holder.gameObject.SetActive(false);
                        FunctionCall<IMenuClose>(menu.Holder.gameObject, "MenuClose");
                        break;
                    case MenuState.Disable:
                        InvokeMenuState(menu.MenuDisable);
                        menu.Holder.gameObject.SetActive(false);
                        FunctionCall<IMenuDisable>(menu.Holder.gameObject, "MenuDisable");
                        break;
                    case MenuState.Open:
                        // Open activates the holder before firing events, so listeners see it
                        // active; Close and Disable fire their UnityEvent first and deactivate
                        // after.
                        menu.Holder.gameObject.SetActive(true);
                        InvokeMenuState(menu.MenuOpen);
                        FunctionCall<IMenuOpen>(menu.Holder.gameObject, "MenuOpen");
                        break;
                }
            }
        }

        // invoke menu states
        protected void InvokeMenuState(UnityEvent unityEvent)
        {
            if (unityEvent != null)
            {
                unityEvent.Invoke();
            }
        }

        // change menu callback
        protected void MenuChanged(TutorialInfo menu)
        {
            if (OnMenuChanged != null)
            {
                OnMenuChanged(menu);
            }
        }

        /// <summary>
        /// Finds every component of type T on the GameObject and invokes the public method named
        /// methodName, looked up on T by reflection, with paratmeters (null for no arguments). For
        /// example, FunctionCall&lt;IMenuOpen&gt;(go, "MenuOpen") calls MenuOpen on each IMenuOpen
        /// component. methodName must name a method of T whenever such components exist.
        /// </summary>
        protected void FunctionCall<T>(GameObject menu, string methodName, object[] paratmeters = null)
            where T : class
        {
            T[] interfaces = menu.GetComponents<T>();

            if (interfaces == null)
            {
                return;
            }

            System.Reflection.MethodInfo method = typeof(T).GetMethod(methodName);

            foreach (T inter in interfaces)
            {
                if (interfaces != null)
                {
                    method.Invoke(inter, paratmeters);
                }
            }
        }

        protected virtual void OnDestroy()
        {
            // Restores the time scale saved in Start, so destroying the manager while a menu is
            // open does not leave the game slowed or paused.
            Time.timeScale = resetTimeScale;
        }

        #endregion
    }
}

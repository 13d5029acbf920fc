/*
 * Runs the menus on one Canvas as a stack in which _history[0] is the menu on show. Opening pushes
 * a menu, applies its time scale and can disable the one below. Closing reopens the next entry or,
 * when the stack empties, restores the default time scale and canvas sorting. Menus come from the
 * inspector list or, when their rect is missing, are built from the shared GlobalMenuData asset.
 * State changes go through SetMenuState, which lets one menu at a time play a transition effect
 * and parks the latest request meanwhile. Awake builds menus and message windows, Start opens the
 * startup menu and then runs callbacks queued through WaitForInitialise, and static requests can
 * defer opening a menu until a named scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace WelbeVel.UI
{
    using Analytics;

    [RequireComponent(typeof(Canvas))]
    public class MenuManager : MonoBehaviour
    {
        #region global
        /// <summary>
        /// A request to open a menu once a given scene loads, kept in a static list so it outlives
        /// any single MenuManager instance.
        /// </summary>
        protected class MenuSceneLoadInfo
        {
            public string MenuId;
            public string SceneName;
            public MenuSettings MenuSettings;
        }

        /// <summary>
        /// Shared by all instances; SceneLoaded opens and removes the entries whose scene name
        /// matches the loaded scene.
        /// </summary>
        protected static List<MenuSceneLoadInfo> _menuSceneLoadInfo = new List<MenuSceneLoadInfo>();
        #endregion

        protected static GlobalMenuData _globalMenus;

        #region public params

        public KeyCode CloseCurrentMenuKey = KeyCode.Escape;

        /// <summary>
        /// Inspector-defined menus; GetMenuInfo also appends menus built from the global asset here
        /// at runtime.
        /// </summary>
        public List<MenuInfo> Menus;

        /// <summary>
        /// Invoked with the new top menu, or with null when the stack is emptied.
        /// </summary>
        public System.Action<MenuInfo> OnMenuChanged;
        /// <summary>
        /// Time scale restored when every menu is closed; captured in Start and whenever a menu
        /// opens on an empty history.
        /// </summary>
        public float DefaultTimeScale;


        /// <summary>
        /// Cached after the first successful Resources.Load; if no asset named GlobalMenuData is
        /// found, it stays null and the load is retried on each access.
        /// </summary>
        public static GlobalMenuData GlobalMenus
        {
            get
            {
                if (_globalMenus == null)
                {
                    _globalMenus = Resources.Load<GlobalMenuData>("GlobalMenuData");
                }

                return _globalMenus;
            }
        }

        /// <summary>
        /// Falls back to a scene search when no instance is set yet or the stored one was
        /// destroyed; can still return null.
        /// </summary>
        public static  MenuManager Instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = FindObjectOfType<MenuManager>();
                }

                return _instance;
            }
        }


        [MenuName] public string StartupMenu;
        [MenuName] public string QuitMenu;
        [MenuName] public string OutOfFocusMenu;
        public bool IgnoreStartupMenu;

        /// <summary>
        /// The top of the stack: the most recently opened menu that is still in history.
        /// </summary>
        public MenuInfo CurrentMenu
        {
            get
            {
                if (_history == null)
                    return null;
                return _history.Count == 0 ? null : _history[0];
            }
        }

        public string CurrentMenuName
        {
                get
                    {
                        
                        return _history.Count == 0 ? string.Empty : _history[0].Name;
                    }
            }



        public int HistoryCount
        {
            get
            {
                return _history.Count;
            }
        }

        public Canvas Canvas { get; protected set; }

        public int DefaultSortingOrder { get; protected set; }

        #endregion

        #region Global
        /// <summary>
        /// Key used both to register OnEscapePress with the EscapeHandler and to unregister it in
        /// OnDestroy.
        /// </summary>
        private const int RegisteredKey = 20;
        #endregion

        #region protected params


        /// <summary>
        /// The menu whose transition effect SetMenuState last started; only one menu owns this slot
        /// at a time.
        /// </summary>
        protected MenuInfo _currentEffectMenu;
        /// <summary>
        /// Request held back while _currentEffectMenu is still playing; a newer request overwrites
        /// it, so only the latest is kept.
        /// </summary>
        protected MenuInfo _pendingMenu;
        protected MenuState _pendingMenuState;
        /// <summary>
        /// Index 0 is the current menu, and older menus follow in order of opening.
        /// </summary>
        protected List<MenuInfo> _history = new List<MenuInfo>();
        /// <summary>
        /// One window per message type; the first registration for a type wins.
        /// </summary>
        protected Dictionary<MessageType,MessageWindowsInfo> _messagesWindows = new Dictionary<MessageType, MessageWindowsInfo>();
        /// <summary>
        /// Set in Start so OnApplicationFocus ignores focus events that arrive before startup.
        /// </summary>
        protected bool _started;
        #endregion

        [System.NonSerialized]
        protected static MenuManager _instance;

        #region MonoBehaviour
        /// <summary>
        /// Only the first manager claims _instance. Each listed menu without a rect gets a copy
        /// built from the global asset, message menus are registered, and menus not flagged
        /// IgnoreDisableAwake are set active according to InitializeMenu. Local windows are
        /// registered before global ones, so a local window wins when both share a type.
        /// </summary>
        protected virtual void Awake()
        {
            Canvas = GetComponent<Canvas>();
            DefaultSortingOrder = Canvas.sortingOrder;
            if (_instance == null)
            {
                _instance = this;
            }

            for (int i = 0; i < Menus.Count; i++)
            {
                MenuInfo menu = Menus[i];
                if (menu.MenuRect == null)
                {
                    // Only the instantiated rect is taken; the inspector entry keeps its own id
                    // and settings.
                    MenuInfo newMenu = GlobalMenus != null ? GlobalMenus.CreateMenu(menu.Id, transform) : null;
                    if (newMenu != null)
                        menu.MenuRect = newMenu.MenuRect;
                }

                if (menu.MenuRect == null) continue;
                MessageMenu messageMenu = menu.MenuRect.GetComponent<MessageMenu>();
                if (messageMenu != null && !_messagesWindows.ContainsKey(messageMenu.MessageType))
                {
                    // Registered under the local id, so MessageBox finds it again through Menus.
                    MessageWindowsInfo messageWindowsInfo = new MessageWindowsInfo() {id = menu.Id, messageMenu = messageMenu};
                    _messagesWindows.Add(messageMenu.MessageType, messageWindowsInfo);
                }

                if (menu.MenuRect != null && !menu.IgnoreDisableAwake)
                {
                    menu.MenuRect.gameObject.SetActive(menu.InitializeMenu);
                }
            }

            if (GlobalMenus != null)
            {
                GlobalMenus.GetMessageMenus(ref _messagesWindows);
            }
            // Both subscriptions are undone in OnDestroy.
            SceneManager.sceneLoaded += SceneLoaded;
            Singleton<EscapeHandler>.Instance.Register(RegisteredKey,OnEscapePress);
        }

        /// <summary>
        /// Hides every InitializeMenu menu except the startup one, opens the startup menu (an empty
        /// id opens nothing), and then flushes the WaitForInitialise callbacks.
        /// </summary>
        protected virtual  void Start()
        {
            foreach (MenuInfo menu in Menus)
            {
                if (menu.InitializeMenu)
                {
                    //Close all menu except for the first
                    if (StartupMenu != menu.Id && !menu.IgnoreDisableAwake && menu.MenuRect != null)
                        menu.MenuRect.gameObject.SetActive(false);
                }
            }

            _started = true;  
            // Read before OpenMenu, which replaces Time.timeScale with the startup menu's own
            // scale.
            DefaultTimeScale = Time.timeScale;
            OpenMenu(StartupMenu, true);
			
            _isInitialised = true;
            // Cleared after invoking; because _isInitialised is already set, later
            // WaitForInitialise calls run immediately instead of queueing.
            if (_onInitialised != null)
            {
                _onInitialised.Invoke();
                _onInitialised = null;
            }
        }

        protected virtual void SceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
			//Open all menu request for this scene
            var menus = _menuSceneLoadInfo.FindAll(new System.Predicate<MenuSceneLoadInfo>(x => x.SceneName == scene.name ) );
            // FindAll returns a separate list, so removing entries from _menuSceneLoadInfo inside
            // this loop is allowed.
            foreach (MenuSceneLoadInfo menu in menus)
            {
                OpenMenu(menu.MenuId, menu.MenuSettings);
                _menuSceneLoadInfo.Remove(menu);
            }
        }

        /// <summary>
        /// Any focus change, gained or lost, opens OutOfFocusMenu, except when the startup menu is
        /// on top and IgnoreStartupMenu is false. An empty OutOfFocusMenu makes OpenMenu return at
        /// once.
        /// </summary>
        protected virtual void OnApplicationFocus(bool focusStatus)
        {
            if(!_started)
                return;
            if (CurrentMenu != null  && !IgnoreStartupMenu && StartupMenu != string.Empty && CurrentMenu.Id == StartupMenu)
                return;
            OpenMenu(OutOfFocusMenu, true);
        }
        #endregion

        #region Methodes

        /// <summary>
        /// Returns a local menu when it has a rect. Otherwise, with findGlobal set, it builds one
        /// from the global asset and either fills the local entry's rect or appends the new menu to
        /// Menus. If the asset has no match, the result is null even when a rect-less local entry
        /// exists. Without a global asset, or with findGlobal false, the rect-less local entry is
        /// returned as it is.
        /// </summary>
        public virtual MenuInfo GetMenuInfo(string id, bool findGlobal = true)
        {
            MenuInfo menu = null;
            if (Menus != null)
            {
                menu = Menus.Find(m => m.Id == id);
            }

            if (menu != null && menu.MenuRect != null)
                return menu;

            if (GlobalMenus != null && findGlobal)
            {
                MenuInfo newMenu = GlobalMenus.CreateMenu(id, transform);
                if (newMenu != null && menu != null && menu.MenuRect == null)
                {
                    menu.MenuRect = newMenu.MenuRect;

                }
                else if (newMenu != null)
                {
                    // The stored id always carries the prefix. With the default prefix, requesting
                    // "Pause" stores "Global/Pause", so only a later lookup using the prefixed id
                    // finds this entry in Menus.
                    Menus.Add(newMenu);
                    menu = newMenu;
                }
                else menu = newMenu;
            }

            return menu;
        }

        #region WaitForInitialise
        protected bool _isInitialised;
        protected System.Action _onInitialised;

        /// <summary>
        /// Runs init at once if Start has finished, otherwise queues it for the end of Start.
        /// </summary>
        public void WaitForInitialise(System.Action init)
        {
            if (_isInitialised)
            {
                init();
            }
            else
            {
                _onInitialised += init;
            }
        }
        #endregion


        /// <summary>
        /// Close all button except for the startUp Menu
        /// </summary>
        /// <param name="closeStartUpMenu"> Close the startupmenu</param>
        public virtual void CloseAllMenus(bool closeStartUpMenu = false)
        {
            // The time scale is reset first, even when Menus is null and nothing else happens.
            Time.timeScale = DefaultTimeScale;
            if (Menus == null)
                return;

            // Only entries in Menus that have a rect are closed. History is then cleared
            // completely, even when the startup menu is kept open, and listeners receive null.
            foreach (MenuInfo menu in Menus)
            {
				//keep the start up menu open
                if (closeStartUpMenu == false && menu.Id == StartupMenu)
                    continue;
				
                if (menu.MenuRect != null)
                {
                    SetMenuState(menu, MenuState.Close);
                }
            }
            _history.Clear();
            MenuChanged(null);
        }

        public static void OpenMenuInScene(string id, string sceneName, MenuSettings menuSettings = null)
        {
            // Opens now when the active scene already matches; otherwise the request is queued for
            // SceneLoaded, with null settings replaced by a new MenuSettings for the deferred
            // call.
            if (SceneManager.GetActiveScene().name == sceneName)
            {
                Instance.OpenMenu(id, menuSettings);
            }
            else
            {
                MenuSceneLoadInfo menuSceneLoadInfo = new MenuSceneLoadInfo() { MenuId = id, SceneName = sceneName, MenuSettings = menuSettings ??  new MenuSettings() };
                _menuSceneLoadInfo.Add(menuSceneLoadInfo);
            }
        }

        public static void ClearAllOpenMenuInScenes()
        {
            _menuSceneLoadInfo.Clear();
        }


        public static void ClearOpenMenuInScenes(string id, string sceneName)
        {
            _menuSceneLoadInfo.RemoveAll(new System.Predicate<MenuSceneLoadInfo>(a => a.MenuId == id && a.SceneName == sceneName));
        }

        public static void ClearOpenMenuInScenes(string sceneName)
        {
            _menuSceneLoadInfo.RemoveAll(new System.Predicate<MenuSceneLoadInfo>(a => a.SceneName == sceneName));
        }

        public virtual MenuInfo OpenMenu(string id, MenuSettings menuSettings)
        {
            // A null argument falls back to a new MenuSettings, whose defaults decide closeParent
            // and saveInHistory.
            if (menuSettings == null)
                menuSettings = new MenuSettings();

            return OpenMenu(id, menuSettings.closeParent, menuSettings.saveInHistory);
        }

        public virtual MenuInfo OpenMenu(string id, bool closeParent = true, bool saveInHistory = true)
        {            
            // An empty id, such as an unset StartupMenu or QuitMenu, opens nothing.
            if (id == string.Empty) return null;

            MenuInfo menu = GetMenuInfo(id);
            
            // Falls back to history for menus pushed by transform through AddMenusToHistory, which
            // never enter Menus.
            if(menu == null)
                menu = _history.Find(m => m.Id == id);

            return OpenMenu(menu, closeParent, saveInHistory);
        }

        public virtual MenuInfo OpenMenu(int index, bool closeParent = true, bool saveInHistory = true)
        {
            if (index < 0 || index >= Menus.Count)
                return null;
            
            return OpenMenu(Menus[index], closeParent, saveInHistory);
        }

        /// <summary>
        /// Reopening the current menu does nothing. Otherwise the default time scale is captured if
        /// nothing is open, the previous top is disabled when closeParent is set, and the menu is
        /// opened with its TimeScale applied. It is then pushed to history unless saveInHistory is
        /// false.
        /// </summary>
        public virtual MenuInfo OpenMenu(MenuInfo menu, bool closeParent = true, bool saveInHistory = true)
        {
            if (menu == null)
                return null;
            if (CurrentMenu == menu)
                return CurrentMenu;
			
            // Marked so that Start's hiding pass skips this menu if it is opened before Start
            // runs.
            menu.IgnoreDisableAwake = true;
            if (_history.Count == 0)
            {
                DefaultTimeScale = Time.timeScale;
            }

            //close previous menu
            if (closeParent && _history.Count != 0)
                SetMenuState(_history[0], MenuState.Disable);
			
            //Open Child
            SetMenuState(menu, MenuState.Open);

            // With saveInHistory false the menu still shows and sets the time scale, but
            // CurrentMenu keeps reporting the previous top.
            Time.timeScale = menu.TimeScale;

            if (saveInHistory)
                AddMenusToHistory(menu);
            MenuChanged(menu);

            return menu;
        }

        /// <summary>
        /// Close a specific menu and open the last menu if there was one before
        /// </summary>
        /// <param name="id"></param>
        public virtual void CloseMenu(string id)
        {
            // Looks in history first and then in Menus. An id found in neither yields null, which
            // SetMenuState and RemoveMenuFromHistory ignore, and the menu below is still reopened.
            if (id == string.Empty) return;

            MenuInfo menu = _history.Find(m => m.Id == id);

            if(menu == null)
                menu = Menus.Find(m => m.Id == id);

            SetMenuState(menu, MenuState.Close);
            RemoveMenuFromHistory(menu);
			
            // The next entry is reopened because OpenMenu may have disabled it when this menu was
            // pushed over it.
            if (_history.Count > 0)
            {
                MenuInfo newMenu = _history[0];
                Time.timeScale = newMenu.TimeScale;
                SetMenuState(newMenu, MenuState.Open);
                MenuChanged(newMenu);
            }
            else
            {
                Time.timeScale = DefaultTimeScale;

                // Canvas sorting returns to the values read in Awake.
                Canvas.sortingOrder = DefaultSortingOrder;
                Canvas.overrideSorting = false;
                MenuChanged(null);
            }
        }
        
        /// <summary>
        /// Close the menu with this index
        /// Don't close if the index id out of range of the history array
        /// </summary>
        /// <param name="index"></param>
        public virtual void CloseMenu(int index)
        {
            // index counts from the top of history, where 0 is the current menu; it must also be
            // below Menus.Count.
            if (index < 0 || index >= Menus.Count || index >= _history.Count)
                return;

            MenuInfo menu = _history[index];
            SetMenuState(menu, MenuState.Close);
            RemoveMenuFromHistory(menu);
			
            if (_history.Count > 0)
            {
                MenuInfo newMenu = _history[0];
                Time.timeScale = newMenu.TimeScale;
                SetMenuState(newMenu, MenuState.Open);
                MenuChanged(newMenu);
            }
            else
            {
                Time.timeScale = DefaultTimeScale;

                Canvas.sortingOrder = DefaultSortingOrder;
                Canvas.overrideSorting = false;

                MenuChanged(null);
            }
        }
        
        /// <summary>
        /// Will close the current menu
        /// </summary>
        /// <param name="closeStartUpMenu"> will also close the Start up menu if there is no menu behind</param>
        public virtual void CloseCurrentMenu(bool closeStartUpMenu = false)
        {
            if (_history.Count == 0)
                return;
            MenuInfo menu = _history[0];
            //Keep menu open
            if (closeStartUpMenu == false && _history.Count == 1 && menu != null && menu.Id == StartupMenu)
                return;

            SetMenuState(menu, MenuState.Close);
            RemoveMenuFromHistory(menu);


            if (_history.Count > 0)
            {
                MenuInfo newMenu = _history[0];
                Time.timeScale = newMenu.TimeScale;
                SetMenuState(newMenu, MenuState.Open);
                // MenuChanged fires for the new top only when a startup menu id is set.
                if (_history.Count != 0 && StartupMenu != string.Empty)
                    MenuChanged(newMenu);
            }

            if (_history.Count == 0)
            {
                // An emptied stack falls back to the startup menu. For example, closing a Settings
                // menu that was opened with no startup menu in history reopens the startup menu
                // through OpenMenu.
                if (closeStartUpMenu == false && !string.IsNullOrEmpty(StartupMenu))
                {
                    OpenMenu(StartupMenu, true);
                }
                else
                {
                    Time.timeScale = DefaultTimeScale;
                    Canvas.sortingOrder = DefaultSortingOrder;
                    Canvas.overrideSorting = false;
                    MenuChanged(null);
                }
            }
        }
        #region  Messages windows

        /// <summary>
        /// Fills the window registered for messageType with title and text, hands it the callbacks
        /// by button index, and opens it over the current menu without closing that menu. Returns
        /// null when no window is registered for the type. For a global window the stored id is
        /// prefixed, so the first call builds the instance and later calls reuse it from Menus.
        /// </summary>
        public virtual MessageMenu MessageBox(string message, string titel, MessageType messageType = MessageType.Default, params System.Action[] onClick)
        {
            MessageWindowsInfo messageWindowsInfo = null;
            if (_messagesWindows.TryGetValue(messageType, out messageWindowsInfo))
            {
                string menuId = messageWindowsInfo.id;
                MenuInfo menu = GetMenuInfo(menuId);
                MessageMenu messageMenu = menu.MenuRect.GetComponent<MessageMenu>();

                messageMenu.MenuId = menuId;
                messageMenu.Message = message;
                messageMenu.Titel = titel;
                messageMenu.Initialize(onClick);
                OpenMenu(menu, false);
                return messageMenu;
            }
            return null;

        }
        /// <summary>
        /// Same as the overload above, but the window's existing title is left as it is.
        /// </summary>
        public virtual MessageMenu MessageBox(string message, MessageType messageType = MessageType.Default, params System.Action[] onClick)
        {
            MessageWindowsInfo messageWindowsInfo = null;
            if (_messagesWindows.TryGetValue(messageType, out messageWindowsInfo))
            {
                string menuId = messageWindowsInfo.id;
                MenuInfo menu = GetMenuInfo(menuId);
                MessageMenu messageMenu = menu.MenuRect.GetComponent<MessageMenu>();

                messageMenu.MenuId = menuId;
                messageMenu.Message = message;
                messageMenu.Initialize(onClick);
                OpenMenu(menu, false);
                return messageMenu;
            }
            return null;

        }
        #endregion

        #region Histroy
        /// <summary>
        /// Add a menu to the history
        /// </summary>
        /// <param name="menu"></param>
        /// <param name="id"></param>
        public void AddMenusToHistory(Transform menu, string id)
        {
            // Wraps an external transform in a new MenuInfo with default sibling and sorting
            // settings, so menus outside Menus can join the stack.
            MenuInfo menuInfo = new MenuInfo() { Id = id, Name = id, MenuRect = menu, SiblingIndex = new SiblingIndexInfo(), CanvasSorting = new CanvasSorting() };
            AddMenusToHistory(menuInfo);
        }

        public void AddMenusToHistory(MenuInfo menu)
        {
            // Moves the menu to the top. For example, history [A,B,C] with C becomes [C,A,B]; a
            // menu already at index 0 stays put, and an absent menu is inserted at 0.
            int index = _history.IndexOf(menu);
            //Remove if the menu was already open (Place at the top
            if (index != 0 && index != -1)
            {
                _history.RemoveAt(index);
            }
            // add to list
            if (index != 0)
                _history.Insert(0, menu);
        }

        public void RemoveMenuFromHistory(string id)
        {
            if (_history.Count == 0)
                return;
            // By id, every matching entry is removed; the MenuInfo overload below removes only the
            // first.
            _history.RemoveAll(m => m.Id == id);
        }

        public void RemoveMenuFromHistory(Transform menu)
        {
            if (_history.Count == 0)
                return;
            _history.RemoveAll(m => m.MenuRect == menu);
        }

        public void RemoveMenuFromHistory(MenuInfo menu)
        {
            if (_history.Count == 0)
                return;
            _history.Remove(menu);
        }
        #endregion
        
        /// <summary>
        /// The menu already owning the effect slot takes the new state at once. Another menu
        /// becomes the single pending request while the current effect plays, replacing any earlier
        /// pending one. If nothing is playing, it takes the slot and gets MenuEffectFinish
        /// subscribed.
        /// </summary>
        protected virtual void SetMenuState(MenuInfo menu, MenuState menuState)
        {
            if (menu == null)
                return;
            //if its the same button just set the state
            if (menu == _currentEffectMenu)
                menu.SetMenuState(menuState, this);
            else
            {
                if (IsMenuPlayingEffect())
                {
                    _pendingMenu = menu;
                    _pendingMenuState = menuState;
                }
                else
                {
                    _currentEffectMenu = menu;
                    menu.SetMenuState(menuState, this);
                    menu.OnEffectFinish += MenuEffectFinish;
                }
            }
        }
        protected bool IsMenuPlayingEffect()
        {
                
            if (_currentEffectMenu != null && _currentEffectMenu.IsPlayingEffect )
                return true;
			
            return false;
        }
        /// <summary>
        /// When the finished effect belongs to a menu other than the pending one, the pending state
        /// is applied, the finished menu is unsubscribed, and the pending menu takes over the
        /// effect slot.
        /// </summary>
        protected virtual void MenuEffectFinish(MenuInfo menu)
        {
            if (_pendingMenu == null || menu == _pendingMenu)
                return;
            _pendingMenu.SetMenuState(_pendingMenuState, this);
            menu.OnEffectFinish -= MenuEffectFinish;
            _currentEffectMenu = _pendingMenu;
            _pendingMenu = null;
        }

        /// <summary>
        /// Listeners run before the analytics screen is reported; a null menu, or one flagged
        /// IgnoreAnalyticsScreen, reports nothing.
        /// </summary>
        protected virtual void MenuChanged(MenuInfo menu)
        {
            if (OnMenuChanged != null)
                OnMenuChanged(menu);

            if (menu != null && menu.IgnoreAnalyticsScreen == false)
            {
                AnalyticsManager.CreateScreen("Menu name:" + menu.Name);
            }
        }
        #endregion
        #region MonoBehaviour
        /// <summary>
        /// Restores the default time scale so a destroyed manager does not leave a menu's scale in
        /// effect.
        /// </summary>
        protected virtual void OnDestroy()
        {
            Time.timeScale = DefaultTimeScale;
            SceneManager.sceneLoaded -= SceneLoaded;
			Singleton<EscapeHandler>.Instance.UnRegister(RegisteredKey, false);
        }

        /// <summary>
        /// Escape closes the top menu unless it is the startup menu or nothing is open; in those
        /// cases QuitMenu is opened instead.
        /// </summary>
        protected virtual void OnEscapePress()
        {
            if(CurrentMenu != null && CurrentMenu.Id != StartupMenu)
                CloseCurrentMenu();
            else
                OpenMenu(QuitMenu, true); 
        }
        #endregion
    }
}

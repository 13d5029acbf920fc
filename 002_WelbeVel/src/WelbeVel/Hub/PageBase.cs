using UnityEngine;

namespace WelbeVel.Hub
{
    /// <summary>
    /// Base for hub pages; MenuUpdate runs on enable, on data, account or language change, and when
    /// new data is set after Awake.
    /// </summary>
    public abstract class PageBase : MonoBehaviour, IMenuData
	{
        private MenuBaseData _menuData;
        private bool _initialized;
        // To avoid pre init from enalbe cycle
        private bool _awake;

        public MenuBaseData MenuData
        {
            get
            {
                return _menuData;
            }
            set
            {
                SetMenuData(value);
            }
        }

        protected virtual void OnEnable()
        {
            // Data may still be null on first enable; SetMenuData subscribes to it once it is
            // set.
            if (_menuData != null)
            {
                _menuData.OnDataChange += PreMenuUpdate;
                PreMenuUpdate();
            }

            Account.Instance.OnChanged += PreMenuUpdate;
            EventManager.OnLanguageChanged += PreMenuUpdate;
        }

        protected virtual void OnDisable()
        {
            if (_menuData != null)
            {
                _menuData.OnDataChange -= PreMenuUpdate;
            }

            Account.Instance.OnChanged -= PreMenuUpdate;
            EventManager.OnLanguageChanged -= PreMenuUpdate;
        }

        /// <summary> Only way to set data is set, this is for the MenuData getter </summary>
        protected virtual void SetMenuData(MenuBaseData MenuData)
        {
            // Remove subscrib from old
            if (this._menuData != null)
            {
                // Unhook the old data first so a replaced object no longer drives this page.
                _menuData.OnDataChange -= PreMenuUpdate;
            }

            // Setting null or the same object again does not count as a switch.
            if (MenuData != null && MenuData != this._menuData)
            {
                MenuDataSwitched(this._menuData, MenuData);
            }

            MenuBaseData oldData = this._menuData;
            this._menuData = MenuData;

            if (MenuData != null)
            {
                // A live page follows the new data from now on (OnEnable does it otherwise).
                if (isActiveAndEnabled)
                    MenuData.OnDataChange += PreMenuUpdate;

                if (!_initialized)
                {
                    // Init runs once, on the first non-null data, before the first update from
                    // this setter.
                    _initialized = true;
                    Init();
                }

                // Before Awake the update is skipped here, because OnEnable will run it once the
                // object is live.
                if (oldData != MenuData && this._awake)
                {
                    PreMenuUpdate();
                }
            }
        }

        protected virtual void Awake()
        {
            _awake = true;
        }

        /// <summary> Called the first time the MenuData is set (usually in Start()) </summary>
        protected virtual void Init()
        {
            
        }

        /// <summary>
        /// Unity's overloaded == is true for a destroyed object, so events that outlive the page
        /// stop here.
        /// </summary>
        private void PreMenuUpdate()
        {
            // Ignore if this path null, the script is destroyed
            if (this == null) return;

            MenuUpdate();
        }

        /// <summary> Runs when the data changes (including subcribing to the data) and added on enable </summary>
        protected virtual void MenuUpdate() 
        {
            
        }

        /// <summary> Called whenever the MenuData is switched, use this to resubscribe to your events </summary>
        protected virtual void MenuDataSwitched(MenuBaseData oldData, MenuBaseData newData) 
        {
            
        }
    }
}

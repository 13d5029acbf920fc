/*
 * Hub building button that opens its menu on click, either at once or after Delay. Before opening,
 * it hands the building's MenuData and addons to that menu, and it can focus the shop camera on
 * Target. When the current menu changes, it scales itself in for its HubMenu, the daily reward or
 * login menus, or no menu, and scales itself out for any other menu. OnMenuChanged is subscribed
 * to MenuManager for the object's whole lifetime, but to HubEvents only while the object is
 * enabled. Only the first subscription remains while the hide tween has the object deactivated, so
 * it is the one that can bring the button back. On iOS a force touch opens upgrade info instead
 * and swallows the click that follows.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;

namespace WelbeVel.Hub
{
    public class HubMenuButton : MonoBehaviour, IWorldUITarget
    {
        #region SerializeFields (Inspector)

        [MenuName]
        [Header("Button")]
        public string MenuId;

        /// <summary>
        /// Seconds between the click and OpenMenu; zero opens the menu in the same call.
        /// </summary>
        public float Delay;
        public UIButton Button;

        public Text NameText;

        public Image LevelSlider;
        /// <summary>
        /// This and SaveMenuToHistory are passed unchanged to MenuManager.OpenMenu.
        /// </summary>
        public bool CloseParentMenu = true;

        public bool SaveMenuToHistory = true;

        [Header("Hub Menu")]
        public MenuBaseData MenuData;

        public CameraSetting CameraSetting;

        protected ShopCamera _shopCamera;

        [Header("Camera")]
        public bool UseCameraFocus = true;

        public bool FreezeCamera = true;

        [MenuName]
        [Header("Tween")]
        public string HubMenu;

        public Ease Ease;
        public float Duration = 0.5f;
        protected Tween _tweenEnable;
        protected Tween _tweenDisable;

        #endregion

        #region Properties

        public Transform Target { get; set; }

        #endregion

        #region MonoBehaviour

        /// <summary>
        /// clickTween holds a pending delayed OpenMenu so that a new click can cancel it.
        /// </summary>
        private Tween clickTween, tween;
        public float timer;

        /// <summary>
        /// Keeps the first ShopCamera found on any camera; FocusCamera searches again if none was
        /// found here.
        /// </summary>
        protected virtual void Awake()
        {
            Camera[] cam = Camera.allCameras;

            foreach (var c in cam)
            {
                _shopCamera = c.GetComponent<ShopCamera>();
                if (_shopCamera != null)
                {
                    break;
                }
            }

            if (Button != null)
            {
                Button.onClick.AddListener(OnPointerClick);
            }

            if (MenuManager.Instance != null)
            {
                MenuManager.Instance.OnMenuChanged += OnMenuChanged;
            }

            // On iPhone a force-touch component is added to the button. Its click also routes to
            // OnPointerClick, and its force click routes to OnForceTouch.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (Button != null)
                {
                    _forceButton = Button.gameObject.AddComponent<iOSForceTouchButton>();
                    if (_forceButton == null)
                    {
                        Debug.LogError(
                            "HubMenuButton: Cant add component [iOSForceTouchButton] !");
                        return;
                    }

                    _forceButton.OnForceClick += OnForceTouch;
                    _forceButton.OnClick += OnPointerClick;
                }
            }
        }

        protected virtual void OnEnable()
        {
            HubEvents.OnMenuClosed += MenuClosed;
            HubEvents.OnMenuOpened += OnMenuChanged;

            I2.Loc.LocalizationManager.OnLocalizeEvent += SetLocalizationText;
            // Called once here so the label matches the language even if it changed while the
            // object was disabled.
            SetLocalizationText();
        }

        protected virtual void OnDisable()
        {
            HubEvents.OnMenuClosed -= MenuClosed;
            HubEvents.OnMenuOpened -= OnMenuChanged;

            I2.Loc.LocalizationManager.OnLocalizeEvent -= SetLocalizationText;
        }

        protected void SetLocalizationText()
        {
            if (NameText != null && MenuData != null)
            {
                NameText.text = I2.Loc.ScriptLocalization.Get(MenuData.Name);
            }
        }

        protected virtual void Update()
        {
            if (LevelSlider != null)
            {
                // The fill is the reached level fraction plus build progress scaled to one level's
                // share. For example, level01 0.4, build 0.5 and 5 max levels give 0.4 + 0.1 =
                // 0.5. MenuData must be set whenever LevelSlider is.
                float time = (float) MenuData.GetCurrentBuildTime01();
                time /= MenuData.GetMaxLevel();
                LevelSlider.fillAmount = MenuData.GetLevel01() + time;
            }
        }

        protected virtual void OnDestroy()
        {
            if (MenuManager.Instance != null)
            {
                MenuManager.Instance.OnMenuChanged -= OnMenuChanged;
            }
        }

        #endregion

        #region EventHandler

        protected virtual void OnMenuChanged(MenuInfo menuInfo)
        {
            // A null menu info is treated as the empty id, for which the string overload shows the
            // button.
            if (menuInfo != null)
            {
                OnMenuChanged(menuInfo.Name);
            }
            else
            {
                OnMenuChanged(string.Empty);
            }
        }

        protected virtual void OnMenuChanged(string menuId)
        {
            if (menuId == HubMenu || menuId == "DailyRewards" || menuId == string.Empty || menuId == "DailyLogin")
            {
                // An enable tween that is already playing is left alone so that its stagger does
                // not restart. Killing the disable tween without completing it skips its
                // OnComplete, so the object is not deactivated afterwards.
                if (_tweenEnable == null || !_tweenEnable.IsPlaying())
                {
                    if (_tweenDisable != null)
                    {
                        _tweenDisable.Kill(false);
                    }

                    gameObject.SetActive(true);
                    // Each sibling index adds 0.2 s of delay, so index 3 starts after 0.6 s and
                    // the buttons appear one after another. SetUpdate(true) makes the tween ignore
                    // Time.timeScale.
                    _tweenEnable = transform.DOScale(Vector3.one, Duration).SetEase(Ease)
                        .SetDelay(transform.GetSiblingIndex() * 0.2f).SetUpdate(true);
                    Button.Interactable = true;
                }
            }
            else
            {
                if (_tweenDisable == null || !_tweenDisable.IsPlaying() || !_tweenDisable.IsComplete())
                {
                    if (_tweenEnable != null)
                    {
                        _tweenEnable.Kill(false);
                    }

                    _tweenDisable = transform.DOScale(Vector3.zero, Duration).SetEase(Ease)
                        .SetDelay(transform.GetSiblingIndex() * 0.2f).SetUpdate(true);
                    // The object is deactivated only once the shrink finishes, which also runs
                    // OnDisable and removes the HubEvents subscriptions.
                    _tweenDisable.OnComplete(() => { gameObject.SetActive(false); });
                    Button.Interactable = false;
                }
                else
                {
                    Button.Interactable = false;
                }
            }
        }

        public virtual void OnPointerClick()
        {
            // While the flag is set, nothing opens and the button stays interactable.
            if (!_shouldBlockMenuOpen)
            {
                // Active stays true until any menu closes; see MenuClosed.
                MenuData.Active = true;
                // Killing a pending delayed open keeps repeated clicks from opening the menu more
                // than once.
                if (clickTween != null)
                {
                    clickTween.Kill();
                }

                if (Delay != 0)
                {
                    clickTween = DOVirtual.DelayedCall(Delay, () => { OpenMenu(MenuId); }).SetUpdate(true);
                }
                else
                {
                    OpenMenu(MenuId);
                }

                // The camera moves immediately, even when the menu opens only after Delay.
                if (UseCameraFocus)
                {
                    FocusCamera();
                }

                // The button is made interactable again by the next OnMenuChanged call that shows
                // it.
                Button.Interactable = false;
            }
            else
            {
                _shouldBlockMenuOpen = false;
            }
        }

        protected void OpenMenu(string menuId)
        {
            var menuInfo = MenuManager.Instance.GetMenuInfo(menuId);
            if (menuInfo != null && menuInfo.MenuRect != null)
            {
                // Every IMenuData component on the menu receives this building's data before the
                // menu opens, so one shared menu can serve many buildings.
                var menuDatas = menuInfo.MenuRect.GetComponents<IMenuData>();
                foreach (var data in menuDatas)
                {
                    data.MenuData = MenuData;
                }

                // Each addon of the building (music, sound fade) is handed to its component on the
                // menu, which is added the first time. The menu's addon components are cleared
                // first, so an addon another building left on this menu is not applied again here.
                foreach (var component in menuInfo.MenuRect.GetComponents<IMenuAddon>())
                {
                    component.UpdateAddon(null);
                }

                // A null Addons array is treated as empty. Null entries and entries without a
                // component type are skipped.
                foreach (var addon in MenuData.Addons ?? new MenuAddon[0])
                {
                    if (addon == null || addon.AddonComponentType == null) continue;
                    var component = menuInfo.MenuRect.GetComponent(addon.AddonComponentType);
                    if (component == null)
                        component = menuInfo.MenuRect.gameObject.AddComponent(addon.AddonComponentType);
                    addon.UpdateComponent(component);
                }
            }

            MenuManager.Instance.OpenMenu(menuId, CloseParentMenu, SaveMenuToHistory);
            HubEvents.MenuOpened(menuId);

            FreezeCameraEffect.FreezeCamera(FreezeCamera);
        }

        #endregion

        #region Public

        /// <summary>
        /// Target comes from IWorldUITarget and is passed, together with CameraSetting, to the shop
        /// camera.
        /// </summary>
        public virtual void FocusCamera()
        {
            if (_shopCamera == null)
            {
                _shopCamera = FindObjectOfType<ShopCamera>();
            }

            if (_shopCamera != null)
            {
                _shopCamera.SetCameraSettings(CameraSetting, Target);
            }
        }

        #endregion

        /// <summary>
        /// The closed menu's id is ignored, so closing any menu clears this building's Active flag.
        /// </summary>
        private void MenuClosed(string id)
        {
            MenuData.Active = false;
        }

        #region iOSForceTouchButton 

        private iOSForceTouchButton _forceButton;
        private bool _shouldBlockMenuOpen;

        private void OnForceTouch(EiOSTouchType forceType)
        {
            // The flag is cleared on each force touch and set again only after upgrade info opens.
            // OnPointerClick skips only the next click, which clears it.
            _shouldBlockMenuOpen = false;
            switch (forceType)
            {
                case EiOSTouchType.Light:
                case EiOSTouchType.Hard:
                    // Going through OpenMenu also hands this building's MenuData to the upgrade
                    // info menu.
                    OpenMenu(UpgradeInfo.UPGRADE_INFO_MENU_ID);
                    _shouldBlockMenuOpen = true;
                    break;
            }
        }

        #endregion
    }
}

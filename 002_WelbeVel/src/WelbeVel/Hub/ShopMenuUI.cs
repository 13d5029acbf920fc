/*
 * Hosts the hub shop pages under Shop and opens the one named by the assigned ShopData. MenuOpen
 * hides the previous page, then reuses a pooled child whose name matches the prefab or
 * instantiates and pools a new one. It hands the page the menu data and a back-reference, and
 * reports the opening through HubEvents. On disable, it hides the page, reports the closing, drops
 * the upgrade page from menu history, and unfreezes the camera. SetUpgradePageActive toggles the
 * upgrade page and its history entry, named "UpgradeMenu".
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeVel.UI;
using WelbeVel.Garage;

namespace WelbeVel.Hub
{
    public class ShopMenuUI : MonoBehaviour, IMenuData, IMenuOpen
    {
        public GameObject Shop;
        public HubMenuUpgrade HubMenuUpgrade;
        public UIButton CloseButton;
        public RectTransform QuestCompleteEffect;

        protected QuestDailyTab _dailyQuestTab;
        protected MenuBaseData _menuData;
        /// <summary>
        /// Pages are looked up by GameObject name, which must equal the ShopData prefab name.
        /// </summary>
        protected List<Transform> _menuPools = new List<Transform>();

        public MenuBaseData MenuData
        {
            get { return _menuData; }
            set
            {
                _menuData = value;
            }
        }

        public Transform CurrentMenu { get; protected set; }

        protected virtual void Awake()
        {
            if (Shop != null)
            {
                // Children already placed under Shop are pooled up front, so a scene page named
                // like a prefab is reused instead of instantiated.
                foreach (Transform shopMenu in Shop.transform)
                {
                    _menuPools.Add(shopMenu);
                }
            }
            if (HubMenuUpgrade != null)
            {
                MenuUtilitys.SetMenuActive(HubMenuUpgrade.gameObject, false, true);
            }
        }

        protected virtual void OnEnable()
        {
            EventManager.OnPlayQuestCompleteEffect += OnPlayQuestCompleteEffect;
        }

        protected virtual void OnDisable()
        {
            DisableCurrentMenu();

            if (MenuData != null)
            {
                // MenuClosed fires only when MenuData was assigned.
                HubEvents.MenuClosed(MenuData.Name);
            }

            EventManager.OnPlayQuestCompleteEffect -= OnPlayQuestCompleteEffect;

            MenuManager.Instance.RemoveMenuFromHistory(HubMenuUpgrade.transform);
            FreezeCameraEffect.FreezeCamera(false);
        }

        void OnPlayQuestCompleteEffect(RectTransform questLocation)
        {
            MenuUtilitys.SetMenuActive(QuestCompleteEffect, true, true);
            // The effect takes the quest element's x and y but keeps its own z.
            QuestCompleteEffect.position = new Vector3(questLocation.position.x, questLocation.position.y, QuestCompleteEffect.position.z);
        }

        public void MenuOpen()
        {
            DisableCurrentMenu();

            // For MenuData that is not ShopData, the previous page is hidden, no page opens, and
            // no MenuOpened event fires.
            if (MenuData is ShopData)
            {
                ShopData shopData = (ShopData)MenuData;
                if (shopData.ShopPrefab == null)
                {
                    Debug.Log(shopData.name + " is empty");
                    // With no prefab, CurrentMenu stays null after the hide above.
                    return;
                }

                Transform shop = _menuPools.Find(a => a.name == shopData.ShopPrefab.name);
                if (shop != null)
                {
                    MenuUtilitys.SetMenuActive(shop, true, true);
                }
                else
                {
                    shop = (Instantiate(shopData.ShopPrefab, Shop.transform) as GameObject).transform;
                    // Unity names instances with a "(Clone)" suffix; the name is reset here so
                    // later Find calls match this pooled page.
                    shop.name = shopData.ShopPrefab.name;
                    // Scale and rotation are reset after parenting under Shop.
                    shop.transform.localScale = Vector3.one;
                    shop.transform.localRotation = Quaternion.identity;


                    MenuUtilitys.SetMenuActive(shop, true, true);
                    _menuPools.Add(shop);
                }
                CurrentMenu = shop;

                HubMenuBase hubMenu = shop.GetComponent<HubMenuBase>();
                if (hubMenu != null)
                {
                    hubMenu.MenuData = MenuData;
                    // Pages without a HubMenuBase still open but receive no data or
                    // back-reference.
                    hubMenu.ShopMenuUI = this;
                }
                HubEvents.MenuOpened(MenuData.Name);
            }
        }

        protected void DisableCurrentMenu()
        {
            if (CurrentMenu != null)
            {
                MenuUtilitys.SetMenuActive(CurrentMenu, false, true);
                CurrentMenu = null;
            }
        }

        public virtual void SetUpgradePageActive(bool value)
        {
            MenuUtilitys.SetMenuActive(HubMenuUpgrade.gameObject, value, false);
            if (value)
            {
                HubMenuUpgrade.MenuData = MenuData;
                MenuManager.Instance.AddMenusToHistory(HubMenuUpgrade.transform, "UpgradeMenu");
            }
            else
            {
                // Removal here uses the "UpgradeMenu" name, while OnDisable removes the entry by
                // the upgrade page's transform.
                MenuManager.Instance.RemoveMenuFromHistory("UpgradeMenu");
            }
        }
    }
}

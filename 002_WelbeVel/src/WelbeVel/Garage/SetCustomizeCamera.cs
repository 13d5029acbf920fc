/*
 * Points the shop camera at the sail, flag or skin view of the ship shown in the "Shop" garage
 * menu whenever the sibling UISwitchMenu changes tab, and holds that ship's sails open while the
 * component is enabled. OnEnable subscribes to the switch, finds the main camera's ShopCamera
 * through Initialize, remembers the sail state and applies the current tab. OnDisable puts back
 * the ship's shop camera settings and the remembered sail state, then unsubscribes.
 */
using System;
using UnityEngine;
using WelbeVel.UI;

namespace WelbeVel.Garage
{
    [RequireComponent(typeof(UISwitchMenu))]
    public class SetCustomizeCamera : MonoBehaviour
    {
        protected UISwitchMenu _switchMenu;
        protected ShopCamera _shopCamera;

        protected bool _initialized;
        protected GarageMenu _garageMenu;
        protected PlayerShipData _curPlayerData;
        /// <summary>
        /// Sail state read before OnEnable forces the sails open; OnDisable restores it.
        /// </summary>
        protected bool _isSailOpen;

        protected virtual void OnEnable()
        {
            _switchMenu = GetComponent<UISwitchMenu>();
            _switchMenu.OnIndexChanged.AddListener(IndexChanged);

            if (!_initialized)
            {
                Initialize();
            }

            // Looked up again on every enable, so a menu created after the last enable is still
            // found.
            _garageMenu = ItemSelect<GaragePlayer>.GetInstance("Shop") as GarageMenu;

            if (_garageMenu != null && _garageMenu.CurrentItem != null)
            {
                _isSailOpen = _garageMenu.CurrentItem.IsSailOpen;
                _garageMenu.CurrentItem.SetSails(true);
            }

            // No index change event fires on enable, so the tab that is already selected is
            // applied here.
            IndexChanged(_switchMenu.SelectedIndex);
        }

        protected virtual void OnDisable()
        {
            if (_curPlayerData != null)
            {
                // Runs only if IndexChanged has read ship data at least once; otherwise the camera
                // is left as it is.
                _shopCamera.UpdateCameraSettings(_curPlayerData.ShopCameraSettings);
            }

            _switchMenu.OnIndexChanged.RemoveListener(IndexChanged);
            // Clearing the flag makes the next OnEnable call Initialize again, which searches for
            // a camera only when none is held.
            _initialized = false;
            if (_garageMenu != null && _garageMenu.CurrentItem != null)
            {
                _garageMenu.CurrentItem.SetSails(_isSailOpen);
            }
        }

        protected virtual void Initialize()
        {
            if (_shopCamera == null)
            {
                // Camera.allCameras lists enabled cameras only; the first one tagged MainCamera is
                // taken.
                var cam = Array.Find(Camera.allCameras, (a) => a.CompareTag("MainCamera"));
                _shopCamera = cam.GetComponent<ShopCamera>();
            }

            _initialized = true;
        }

        protected virtual void IndexChanged(int index)
        {
            if (!_initialized)
            {
                Initialize();
            }

            if (_garageMenu == null || _garageMenu.CurrentItem == null) return;

            // Stored before the active check, so OnDisable can still restore the ship's shop view.
            _curPlayerData = _garageMenu.CurrentItem.PlayerShipData;

            if (!gameObject.activeSelf || _curPlayerData == null) return;

            
            // 0 is sails, 1 is flag, 2 is skin; any other index leaves the camera unchanged.
            switch (index)
            {
                case 0:
                    _shopCamera.UpdateCameraSettings(_curPlayerData.SailCustomizeCameraSettings);
                    break;
                case 1:
                    _shopCamera.UpdateCameraSettings(_curPlayerData.FlagCustomizeCameraSettings);
                    break;
                case 2:
                    _shopCamera.UpdateCameraSettings(_curPlayerData.SkinCustomizeCameraSettings);
                    break;
            }
           
        }
    }
}

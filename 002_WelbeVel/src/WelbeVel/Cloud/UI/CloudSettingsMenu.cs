/*
 * Lists the cloud saves for the signed-in user as rows in a scroll view and lets the player
 * replace the current save with one of them. UpdateUI asks CloudDatabase for save metadata and
 * rebuilds the rows in its callback. Clicking a row asks for confirmation before
 * OnOverrideSaveData overwrites the save and reloads the current scene. Sign-in and localization
 * events are handled only while the menu is enabled. The refreshingRows flag keeps those events
 * from starting a second refresh while one is pending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.SocialPlatforms;
using WelbeVel.UI;
using I2.Loc;

namespace WelbeVel.Cloud.UI
{
    public class CloudSettingsMenu : MonoBehaviour
    {
        [Header("Menu")]
        public GameObject LoadingIcon;
        public GameObject OverlayLoading;
        public CloudRowItem RowItemPrefab;
        public ScrollRect ScrollRect;
        public GameObject SignInButton;

        [Header("Buttons")]
        public UIButton RefreshBtn;

        [Header("Localization")]
        [TermsPopup]
        public string NoDevicesFound = "Settings/NoDevicesFound";
        public string Overwrite = "Settings/Overwrite";       
        public string SaveGame = "Settings/SaveGame";
        public string FailedToLoad = "Settings/FailedToLoad";
        public string SaveError = "Settings/SaveError";
        /// <summary>
        /// True from the start of UpdateUI until its callback finishes; OnEnable and OnLocalize
        /// skip refreshing while it is set.
        /// </summary>
        protected bool refreshingRows = false;
        /// <summary>
        /// Every row made by CreateRow, including the placeholder row, so ClearAllRows can destroy
        /// them all.
        /// </summary>
        protected List<CloudRowItem> rowItems = new List<CloudRowItem>();
        private VerticalLayoutGroup layoutGroup;

        protected virtual void Awake()
        {
            // Requires ScrollRect and its content to be assigned; the layout group may be missing,
            // which UpdateUI checks before using it.
            layoutGroup = ScrollRect.content.GetComponent<VerticalLayoutGroup>();
        }

        protected virtual void Start()
        {
            if (LoadingIcon != null)
            {
                LoadingIcon.SetActive(false);
            }

            if (OverlayLoading != null)
            {
                OverlayLoading.SetActive(false);
            }

            if (RefreshBtn != null)
            {
                RefreshBtn.onClick.AddListener(OnRefreshBtn);
            }
        }

        protected virtual void OnEnable()
        {
            // Subscribed here and removed in OnDisable, so a disabled menu receives no sign-in or
            // language events.
            SocialManager.OnAuthenticated += OnAuthenticated;

            LocalizationManager.OnLocalizeEvent += OnLocalize;

            // Refreshes on every enable while signed in, unless an earlier request is still
            // pending.
            if (WelbeVel.SocialPlatforms.SocialManager.Authenticated == true && refreshingRows == false)
            {
                UpdateUI();
            }

            if (SignInButton != null)
            {
                SignInButton.SetActive(WelbeVel.SocialPlatforms.SocialManager.Authenticated == false);
            }

            if (RefreshBtn != null)
            {
                RefreshBtn.Interactable = WelbeVel.SocialPlatforms.SocialManager.Authenticated;
            }
        }

        protected virtual void OnDisable()
        {
            SocialManager.OnAuthenticated -= OnAuthenticated;
            LocalizationManager.OnLocalizeEvent -= OnLocalize;
        }

        protected void OnLocalize()
        {
            if (refreshingRows == false)
            {
                UpdateUI();
            }
        }

        protected virtual void OnAuthenticated(bool login)
        {
            UpdateUI();

            // UpdateUI has just set refreshingRows, so this runs only if GetAvailableSaves called
            // its callback before returning; otherwise that callback re-enables the button itself.
            if (RefreshBtn != null && refreshingRows == false)
            {
                RefreshBtn.Interactable = login;
            }

            if (login == false)
            {
                // On sign-out the rows are removed right away instead of waiting for the request.
                ClearAllRows();
            }

            if (SignInButton != null)
            {
                SignInButton.SetActive(login == false);
            }
        }

        public virtual void OnRefreshBtn()
        {
            UpdateUI();
        }

        protected CloudRowItem CreateRow()
        {
            CloudRowItem rowItem = Instantiate(RowItemPrefab);
            // Passing false keeps the prefab's local transform values, so the content's layout
            // group can position the row.
            rowItem.transform.SetParent(ScrollRect.content, false);
            rowItems.Add(rowItem);
            return rowItem;
        }

        protected void ClearAllRows()
        {
            // In Unity a destroyed row compares equal to null, so rows already destroyed elsewhere
            // are skipped.
            foreach (CloudRowItem item in rowItems)
            {
                if (item != null)
                {
                    Destroy(item.gameObject);
                }
            }
            rowItems.Clear();
        }

        public virtual void UpdateUI()
        {
            refreshingRows = true;

            if (RefreshBtn != null)
            {
                RefreshBtn.Interactable = false;
            }

            if (LoadingIcon != null)
            {
                LoadingIcon.SetActive(true);
            }

            // Rows are cleared before the request so old saves are not shown while it is pending.
            ClearAllRows();

            Debug.Log("CloudSettingsMenu: UpdateUI");

            CloudDatabase.GetAvailableSaves((List<SaveMeta> SaveMeta) =>
            {
                // Cleared again in the callback so only this result's rows remain, even if other
                // rows were added while the request was pending.
                ClearAllRows();

                if (LoadingIcon != null)
                {
                    LoadingIcon.SetActive(false);
                }

                for (int i = 0; i < SaveMeta.Count; i++)
                {
                    CloudRowItem rowItem = CreateRow();                    
                    SaveMeta meta = SaveMeta[i];
                    rowItem.DeviceText.text = meta.DeviceModelName;
                    DateTime dateTime = meta.LastModifiedTimestamp;
                    // Culture-dependent short time, then a space, then the short date.
                    rowItem.LastModifiedTimeText.text = dateTime.ToShortTimeString() + " " + dateTime.ToShortDateString();
                    rowItem.SetData(meta);

                    // A save with exactly this name is shown selected but cannot be clicked, and
                    // its device label is replaced by fixed text.
                    if (string.Equals(meta.Name, "shipsofbattleageofpirates"))
                    {
                        rowItem.Button.Interactable = false;
                        rowItem.SetSelected(true);
                        rowItem.DeviceText.text = "Age of Pirates";
                    }
                    else
                    {
                        rowItem.Button.Interactable = true;
                        // meta is declared inside the loop, so each listener captures the metadata
                        // of its own row.
                        rowItem.Button.onClick.AddListener(() => OnButtonClick(meta));
                        rowItem.SetSelected(false);
                    }
                }

                // An empty result gives a single disabled placeholder row instead of an empty
                // list.
                if (SaveMeta.Count == 0)
                {
                    ShowNoDevicesRow();
                }

                if (layoutGroup != null)
                {
                    // Recomputes the vertical layout inputs so the content size accounts for the
                    // new rows.
                    layoutGroup.CalculateLayoutInputVertical();
                }

                if (RefreshBtn != null)
                {
                    RefreshBtn.Interactable = true;
                }

                // Cleared last, once the rows and button are ready, so later events may refresh
                // again.
                refreshingRows = false;
            });
        }

        protected void ShowNoDevicesRow()
        {
            CloudRowItem rowItem = CreateRow();
            rowItem.DeviceText.text = ScriptLocalization.Get(NoDevicesFound);
            rowItem.LastModifiedTimeText.text = string.Empty;
            rowItem.Button.Interactable = false;
            rowItem.SetSelected(true);
            // Placeholder row showing the localized message with no time and no click handling.
            rowItem.DisableUI();
        }

        protected virtual void OnButtonClick(SaveMeta meta)
        {
            string saveName = meta.Name;
            // The one action in the array calls OnOverrideSaveData with this save's name, so
            // nothing is overwritten unless the message box invokes it.
            MenuManager.Instance.MessageBox(ScriptLocalization.Get(Overwrite), ScriptLocalization.Get(SaveGame), MessageType.YesNo, new System.Action[] { ()=> OnOverrideSaveData(saveName) });
        }

        protected virtual void OnOverrideSaveData(string saveName)
        {
            // The overlay covers the menu while the overwrite request is in flight and is hidden
            // in the callback whatever the outcome.
            if (OverlayLoading != null)
            {
                OverlayLoading.SetActive(true);
            }

            CloudDatabase.OverrideCurrentSaveData(saveName, (bool succeeded) =>
            {
                if (OverlayLoading != null)
                {
                    OverlayLoading.SetActive(false);
                }

                // On failure only an Okay message box with no actions appears; on success the
                // LoadInScenes singleton reloads the current scene.
                if (!succeeded)
                {
                    MenuManager.Instance.MessageBox(ScriptLocalization.Get(FailedToLoad), ScriptLocalization.Get(SaveError), MessageType.Okay, new System.Action[0]);
                }
                else
                {
                    Singleton<LoadInScenes>.Instance.LoadCurrentScene();
                }
            });
        }
    }
}

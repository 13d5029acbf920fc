/*
 * Shows and claims pending push rewards one at a time, always the first entry of
 * PushNotificationRewardManager.RewardData. UpdateUI resolves that entry's key to a PushReward
 * through PushRewardData and fills in the name, amount and icon. It closes the menu when the list
 * is empty or the key is unknown. A click disables the button and passes the claim to the reward.
 * Its completion callback removes the entry, saves and refreshes, so the next reward appears until
 * none remain.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;

namespace WelbeVel.PushNotificationRewards
{
    public class PushRewardUI : MonoBehaviour
    {
        [SerializeField]
        protected UIButton _claimButton;
        [SerializeField]
        protected Text _nameText;
        [SerializeField]
        protected Text _amountText;
        [SerializeField]
        protected Image _icon;
        [SerializeField]
        protected PushRewardData PushRewardData;
        [SerializeField, MenuName]
        protected string _menuName;

        /// <summary>
        /// Set by UpdateUI for the first entry; OnRewardClaimed claims through it.
        /// </summary>
        protected PushReward _currentReward;

        protected virtual void OnEnable()
        {
            // Refreshes on every enable, and the language subscription redraws the localized texts
            // whenever the language changes.
            UpdateUI();
            _claimButton.onClick.AddListener(OnRewardClaimed);
            EventManager.OnLanguageChanged += UpdateUI;
        }

        protected virtual void OnDisable()
        {
            _claimButton.onClick.RemoveListener(OnRewardClaimed);
            EventManager.OnLanguageChanged -= UpdateUI;
        }

        protected virtual void UpdateUI()
        {
            // A null or empty list both close the menu and keep the button disabled.
            if (PushNotificationRewardManager.RewardData == null ||
                PushNotificationRewardManager.RewardData.Count == 0)
            {
                MenuManager.Instance.CloseMenu(_menuName);
                _claimButton.Interactable = false;
                return;
            }

            var data = PushNotificationRewardManager.RewardData[0];
            // The full key selects the reward type, while only the suffix from GetKeyValue reaches
            // the reward's methods.
            _currentReward = PushRewardData.GetReward(data.Key);
            if (_currentReward == null)
            {
                MenuManager.Instance.CloseMenu(_menuName);
                _claimButton.Interactable = false;
                return;
            }

            string key = GetKeyValue(data.Key);

            if (_amountText != null)
            {
                _amountText.text = _currentReward.GetValue(key, data.Value);
            }

            if (_icon != null)
            {
                _icon.sprite = _currentReward.GetIcon(key, data.Value);
            }


            if (_nameText != null)
            {
                _nameText.text = _currentReward.GetName(key, data.Value);
            }

            _claimButton.Interactable = true;
        }

        /// <summary>
        /// Keeps only the second underscore-separated part: "Chest_Gold" gives "Gold", "IAP_a_b"
        /// gives "a", and "Gems" or "" gives an empty string.
        /// </summary>
        protected string GetKeyValue(string key)
        {
            var split = key.Split('_');
            if(split == null || split.Length == 1)
            {
                return string.Empty;
            }

            return split[1];
        }

        protected virtual void OnRewardClaimed()
        {
            // Disabled first so repeated clicks can't start a second claim; UpdateUI re-enables
            // the button after completion.
            _claimButton.Interactable = false;

            if (_claimButton != null &&
                PushNotificationRewardManager.RewardData.Count != 0)
            {
                var data = PushNotificationRewardManager.RewardData[0];
                string key = GetKeyValue(data.Key);
                _currentReward.ClaimReward(_claimButton.transform.position, data.Value, key, OnRewardClaimedCompleted);
            }
        }

        protected virtual void OnRewardClaimedCompleted()
        {
            // Drops the first entry, the one just claimed, and persists the shortened list before
            // redrawing.
            PushNotificationRewardManager.RewardData.RemoveAt(0);

            PushNotificationRewardManager.Save();
            UpdateUI();
        }
    }
}

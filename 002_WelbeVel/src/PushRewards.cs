/*
 * Shows and grants one pending reward stored in secure player prefs under the push-notification
 * keys. On enable it reads the key and amount, hides itself when the amount is zero, maps the key
 * to a reward type, then shows the matching icon and localized label. Claiming grants the reward,
 * zeroes the stored amount and hides the panel, so the next enable hides it again.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using I2.Loc;
using WelbeVel.Common;
using DG.Tweening;
using WelbeVel.MiniGames.Treasury;
public class PushRewards : MonoBehaviour
{
    /// <summary>
    /// Each entry pairs a reward type with the image shown only for that type.
    /// </summary>
    [SerializeField] Reward[] Rewards;
    [SerializeField] WelbeVel.UI.UIButton ClaimButton;
    [SerializeField] Text rewardText;
    string rewardKey;
    int rewardValue;
    /// <summary>
    /// Starts as Gold, the enum's zero value, until a recognized key sets it.
    /// </summary>
    RewardType rewardType;
    void OnEnable()
    {
        ClaimButton.onClick.AddListener(OnRewardClaimed);
        EventManager.OnLanguageChanged += SetRewardText;
        rewardKey =SecurePlayerPrefs.GetString("PushNotificationRewardKey", string.Empty);
        rewardValue = SecurePlayerPrefs.GetInt("PushNotificationRewardValue", 0);
        // A zero amount hides the panel, though the rest of this method still runs.
        if(rewardValue == 0)
            gameObject.SetActive(false);
        else
            {
                // Matching is case-sensitive; any other key leaves rewardType at its earlier
                // value.
                if(rewardKey == "gold")
                    rewardType = RewardType.Gold;
                else if(rewardKey == "gems")
                    rewardType = RewardType.Gems;
                else if(rewardKey == "freespin")
                    rewardType = RewardType.FreeSpins;
                else if(rewardKey == "normalchest")
                    rewardType = RewardType.NormalChest;
            }
        for (int i = 0; i < Rewards.Length; i++)
        {
            Rewards[i].RewardImage.gameObject.SetActive(rewardType == Rewards[i].RewardType);
        }
        SetRewardText();
    }
    void OnDisable()
    {
        ClaimButton.onClick.RemoveListener(OnRewardClaimed);
        EventManager.OnLanguageChanged -= SetRewardText;
    }
    void SetRewardText()
    {
        // For 25 gems this builds the "Header/Gems" term plus ": 25", and it is rebuilt on
        // language change.
        rewardText.text = ScriptLocalization.Get("Header/"+ rewardType.ToString()) + ": " + rewardValue.ToString();
    }
    void OnRewardClaimed()
    {
        switch (rewardType)
        {
            case RewardType.Gold:
                Account.Instance.HardCurrencyProperty.AddCurrency(rewardValue, ClaimButton.transform.position);
                break;
            case RewardType.Gems:
                Account.Instance.IapCurrencyProperty.AddCurrency(rewardValue, ClaimButton.transform.position);
                break;
            case RewardType.FreeSpins:
                // If no wheel is found, nothing is added, yet the amount is still zeroed below.
                WelbeVel.SpinTheWheel.SpinWheelNotification spinWheel = GameObject.FindObjectOfType<WelbeVel.SpinTheWheel.SpinWheelNotification>();
                if (spinWheel != null && spinWheel.SpinTheWheelObject != null)
                {
                    spinWheel.SpinTheWheelObject.SpinCount += rewardValue;
                }
                break;
            case RewardType.NormalChest:
                TreasureInfo treasureInfo = new TreasureInfo() { Name = "Normal", Amount = rewardValue };
                TreasureSceneLoaderUI.OpenTreasure(treasureInfo, null);
                
                break;
            default:
                break;
        }
        // Only the amount is reset; the key string stays stored.
        SecurePlayerPrefs.SetInt("PushNotificationRewardValue", 0);
        gameObject.SetActive(false);
    }

    [System.Serializable]
    class Reward
    {
        public RewardType RewardType;
        public Image RewardImage;
    }

    enum RewardType
    {
        Gold,
        Gems,
        NormalChest,
        FreeSpins,
    }
   
}

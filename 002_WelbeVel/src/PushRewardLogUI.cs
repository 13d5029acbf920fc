/*
 * Shows one pending push-notification reward in the notification log and lets the player claim it.
 * SetPushNotificationData looks up the reward definition by its key and fills in the icon, name
 * and amount, then enables the claim button. Claiming grants the reward at the button's position,
 * removes and saves the stored reward entry, and drops the notification from the log. The click
 * listener is attached only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;
using WelbeVel.PushNotificationRewards;
using DG.Tweening;

public class PushRewardLogUI : MonoBehaviour
{
	public Image IconImage;
	public Text NameText;
	public Text AmountText;
    public UIButton ClaimButton;

    protected PushReward _reward;
    protected PushNotificationRewardData _rewardData;

    [Header("Tween settings")]
	public float Scale = 1f;
	public float Duration = 0.8f;
	public float Vibrato = 4f;

	protected virtual void OnEnable()
	{
        ClaimButton.onClick.AddListener(OnButtonClick);
	}
    
	protected virtual void OnDisable()
    {
        ClaimButton.onClick.RemoveListener(OnButtonClick);
    }

    public void SetIcon(Sprite sprite, Vector3 scale)
	{
		if (IconImage != null)
		{
			IconImage.sprite = sprite;
			// Stops any running tween without completing it, so repeated calls don't stack punches
			// on top of a scale that has drifted.
			IconImage.transform.DOKill(false);
			IconImage.transform.localScale = scale;
			// SetUpdate(true) lets the punch play even when Time.timeScale is zero.
			IconImage.transform.DOPunchScale(scale, 0.8f, 4).SetUpdate(true);
		}
	}
    
	public void SetAmount(string amount)
	{
		if(AmountText != null)
		{
			AmountText.text = amount;
		}
	}

	public void SetName(string name)
    {
        if (NameText != null)
        {
            NameText.text = name;
        }
    }
    
    public string NotificationKey { get; protected set; }
    public void SetNotificationKey(string key)
    {
       this.NotificationKey = key;
    }

    public void SetPushNotificationData(PushNotificationRewardData rewardData, string notificationKey)
    {
        var data = Database.Instance.PushRewardData;

        NotificationKey = notificationKey;

        _reward = data.GetReward(rewardData.Key);
        _rewardData = rewardData;

        var keyValue = PushNotificationRewardManager.GetKeyValue(rewardData.Key);

        SetAmount(_reward.GetValue(keyValue, rewardData.Value));
        SetIcon(_reward.GetIcon(keyValue, rewardData.Value), _reward.GetImageScale(keyValue, rewardData.Value));
        SetName(_reward.GetName(keyValue, rewardData.Value));

        ClaimButton.Interactable = true;
    }

    protected void OnButtonClick()
    {
        // Clicking before SetPushNotificationData has run does nothing, because _reward is still
        // null.
        if(_reward != null)
        {
            var keyValue = PushNotificationRewardManager.GetKeyValue(_rewardData.Key);
            _reward.ClaimReward(ClaimButton.transform.position, _rewardData.Value, keyValue, null);

            PushNotificationRewardManager.RewardData.Remove(_rewardData);
            PushNotificationRewardManager.Save();

            NotificationLogUI.RemoveNotification(NotificationKey);
            NotificationLogUI.instance.ShowLog((NotificationItem)null, null);

            // _reward stays set after a claim, so disabling the button is what stops the same
            // entry from being claimed twice.
            ClaimButton.Interactable = false;
        }
    }
}

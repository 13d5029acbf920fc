/*
 * While enabled, subscribes to the manager's reward event and, on enable, immediately handles the
 * currently stored list.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.PushNotificationRewards;

public class PushRewardChecker : MonoBehaviour
{
    protected virtual void OnEnable()
    {
        PushNotificationRewardManager.OnNotificationReward += OnNotificationReward;
        // RewardData can still be null if Load has not run; the handler returns early on null or
        // empty lists.
        OnNotificationReward(PushNotificationRewardManager.RewardData);
    }

    protected virtual void OnDisable()
    {
        PushNotificationRewardManager.OnNotificationReward -= OnNotificationReward;
    }

    protected virtual void OnNotificationReward(List<PushNotificationRewardData> rewardData)
    {
        if (rewardData == null || rewardData.Count == 0)
            return;

    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.MiniGames.Treasury
{
    /// <summary>
    /// Shows opened chests one after another in the treasure room. Each chest is shown for
    /// ChestShowTime seconds (real time); once it has been shown, OnOpenComplete reports the chest
    /// id and its rewards. After the last chest the completion callback runs. Without an
    /// animation object in the scene the chests are reported at once.
    /// </summary>
    public class OpenTreasureAnimation : MonoBehaviour
    {
        public static event Action<string, List<TreasureItem>> OnOpenComplete;

        protected static OpenTreasureAnimation _instance;

        public float ChestShowTime = 1f;

        protected virtual void Awake()
        {
            _instance = this;
        }

        protected virtual void OnDestroy()
        {
            if (_instance == this)
                _instance = null;
        }

        /// <summary>
        /// The list is copied, since the caller clears its own right after the hand-off.
        /// </summary>
        public static void PlayTreasureAnim(List<TreasureReward> treasureRewards, Action onComplete)
        {
            var rewards = treasureRewards != null ? new List<TreasureReward>(treasureRewards) : new List<TreasureReward>();
            if (_instance != null && _instance.isActiveAndEnabled)
            {
                _instance.StartCoroutine(_instance.PlayRoutine(rewards, onComplete));
                return;
            }

            foreach (var reward in rewards)
            {
                RaiseOpenComplete(reward);
            }
            onComplete?.Invoke();
        }

        protected IEnumerator PlayRoutine(List<TreasureReward> rewards, Action onComplete)
        {
            foreach (var reward in rewards)
            {
                yield return new WaitForSecondsRealtime(ChestShowTime);
                RaiseOpenComplete(reward);
            }
            onComplete?.Invoke();
        }

        protected static void RaiseOpenComplete(TreasureReward reward)
        {
            if (reward == null)
                return;
            string chestId = reward.TreasureInfo != null ? reward.TreasureInfo.TreasureChestId : string.Empty;
            OnOpenComplete?.Invoke(chestId, reward.Rewards ?? new List<TreasureItem>());
        }
    }
}

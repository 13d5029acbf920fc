/*
 * Runs a daily-login reward window with two tracks of generated rewards, normal and premium. Awake
 * looks up the IAP products in ProductIDs and subscribes to their purchases, and owning any one of
 * them counts as premium. Each refresh first runs CheckRewardsState. That opens at most one Locked
 * reward once the stored LastUnlockTime has passed, and it replaces the whole batch once every
 * entry is Collected. The refresh then rebuilds the scroll items, the milestone item and the days
 * countdown. Scroll items call CollectReward, whose delayed claim callback marks the entry
 * Collected, refreshes and saves the lazily loaded save data shared by all these steps.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using WelbeVel.Analytics;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.UI;
using WelbeVel.TimeTools;
using WelbeVel.UI;

namespace WelbeVel.DailyReward
{
    public class DailyRewardsUI : MonoBehaviour
    {
        [Header("Reward Data")]
        public DailyRewardsData DailyRewardsData;
        [Header("UI")]
        public DailyRewardsScrollItem FinalCollectButton;
        public UnityEngine.UI.Text DaysCountDown;
        public GameObject DaysCountDownObject;
        public UI.UIButton NormalButton;
        public UI.UIButton PremiumButton;
        public UnityEngine.UI.Image BackGroundImage;
        [Space]
        public DailyRewardsScroll DailyRewardsScroll;
        [MenuName]
        public string DailyRewardMenuName;
        public Color NormalColor;
        public Color PremiumColor;
        [SerializeField, Space, IAPProductsName]
        public string[] ProductIDs;
        /// <summary>
        /// Filled in Awake from ProductIDs in the same order, and owning any one of these counts as
        /// premium.
        /// </summary>
        protected IAPProduct[] _products;
        /// <summary>
        /// Holds the length of ProductIDs at Awake, so OnDestroy and IsPurchased walk exactly the
        /// array Awake built.
        /// </summary>
        private int _productCount;
        // Save Data
        protected RewardsSaveData _saveData;
        /// <summary>
        /// Set when a finished batch is replaced. The next rebuild passes it to every scroll item
        /// as PlayGlowEffect and then clears it, so the glow plays once.
        /// </summary>
        protected bool _showNewRewardsFx;
        /// <summary>
        /// Set from the start of a claim until the reward's callback runs, so only one reward is
        /// claimed at a time.
        /// </summary>
        protected bool _isCollectingReward;
        protected Tween _closeWindow;
        /// <summary>
        /// Whether the premium track is shown. Either button flips it, and ownership also forces
        /// the premium track in UpdateUI.
        /// </summary>
        protected bool _premiumToggle;
        [Header("Localization")]
        [TermsPopup]
        public string DaysToGoLocalization = "Daily Rewards/DaysToGo";
        [TermsPopup]
        public string DayToGoLocalization = "Daily Rewards/DayToGo";

        protected int _effectWaitButton = -1;
        /// <summary>
        /// Loads through DailyRewardsData on first access and caches the result. This one object is
        /// changed by the unlock checks and claims and then passed back to Save.
        /// </summary>
        protected RewardsSaveData saveData
        {
            get
            {
                if (_saveData == null)
                {
                    _saveData = DailyRewardsData.Load();
                }
                return _saveData;
            }
        }

        /// <summary>
        /// Unity runs Awake before OnEnable, so _products is ready when SetPremiumState checks
        /// ownership. The full rebuild is deferred 0.1 seconds through DOTween.
        /// </summary>
        protected virtual void OnEnable()
        {
            DOVirtual.DelayedCall(0.1f, UpdateUI);
            SetPremiumState(_premiumToggle);
            // Both buttons flip the same toggle, and SetPremiumState keeps at most one of them
            // visible.
            NormalButton.onClick.AddListener(OnPremiumClick);
            PremiumButton.onClick.AddListener(OnPremiumClick);
        }

        protected virtual void OnDisable()
        {
            if (_closeWindow != null)
                _closeWindow.Kill();

            PremiumButton.onClick.RemoveListener(OnPremiumClick);
            NormalButton.onClick.RemoveListener(OnPremiumClick);
        }

        /// <summary>
        /// Needs IAPManager.Instance to be available here, because every ProductIDs entry is looked
        /// up at once.
        /// </summary>
        private void Awake()
        {
            _productCount = ProductIDs.Length;
            _products = new IAPProduct[_productCount];
            for(int i = 0; i < _productCount; i++)
            {
                _products[i] = IAPManager.Instance.GetProduct(ProductIDs[i]);
            }
            for(int i = 0; i < _productCount; i++)
            {
                // A purchase of any listed product switches the window to premium.
                _products[i].OnPurchase += OnPremiumPurchaseRefresh;
            }
        }

        private void OnDestroy()
        {
            for (int i = 0; i < _productCount; i++)
            {
                _products[i].OnPurchase -= OnPremiumPurchaseRefresh;
            }
        }

        /// <summary>
        /// Changes only the buttons and the background. The reward list is rebuilt on the next
        /// UpdateUI.
        /// </summary>
        protected virtual void OnPremiumPurchaseRefresh()
        {
            SetPremiumState(true);
        }

        /// <summary>
        /// Flips the track and rebuilds the list for it, which also runs the unlock check for that
        /// track.
        /// </summary>
        protected virtual void OnPremiumClick()
        {
            SetPremiumState(!_premiumToggle);
            UpdateUI();
        }

        /// <summary>
        /// Owning a product hides both buttons and forces PremiumColor. Otherwise NormalButton
        /// shows while premium is on and PremiumButton while it is off.
        /// </summary>
        public virtual void SetPremiumState(bool toggle)
        {
            bool purchase = IsPurchased();
            _premiumToggle = toggle;
            if (NormalButton != null)
            {
                NormalButton.gameObject.SetActive(toggle && !purchase);
            }
            if (PremiumButton != null)
            {
                PremiumButton.gameObject.SetActive(!toggle && !purchase);
            }
            if(BackGroundImage != null)
            {
                BackGroundImage.color = toggle || purchase ? PremiumColor : NormalColor;
            }
        }

        /// <summary>
        /// Checks the premium track only for owners, and the normal track otherwise.
        /// </summary>
        public virtual bool CheckRewardsState()
        {
            return CheckRewardsState(IsPurchased());
        }

        public virtual bool CheckRewardsState(bool Premium)
        {
            if(Premium)
            {
                // Premium entries advance only for owners, since canUnlock is the ownership flag,
                // though the first generation of a batch still forces it on.
                return CheckRewardsState(DailyRewardsData.PremiumRewards, saveData.PremiumReward, DailyRewardsData.PremiumMaxDays, IsPurchased());
            }
            // The normal track may always advance.
            return CheckRewardsState(DailyRewardsData.NormalRewards, saveData.NormalReward, DailyRewardsData.NormalMaxDays, true);
        }
        /// <summary>
        /// check Rewards State if it's full unlock, so unlock fake one others, unlock new items
        /// </summary>
        public virtual bool CheckRewardsState(List<RewardBase> rewards, RewardsDayTimeSaveData rewardsDayTimeSaveData, int maxDays, bool canUnlock)
        {
            // On a track's first use, this generates maxDays + 1 entries (for example 7 when
            // maxDays is 6) and allows one unlock right away.
            if (rewardsDayTimeSaveData.GenerateRewards == null)
            {
                rewardsDayTimeSaveData.GenerateRewards = DailyRewardsData.GenerateRewards(rewards, rewardsDayTimeSaveData, maxDays + 1);
                canUnlock = true;
            }
            bool save = false;
            bool isFull = true;
            bool giveNewRewards, unLockNew;
            bool isUnlocked = false;

            // Both flags start true only when LastUnlockTime, in UTC ticks, is already past and
            // unlocking is allowed. The first unlock uses up unLockNew, so at most one entry opens
            // per call.
            giveNewRewards = unLockNew = rewardsDayTimeSaveData.LastUnlockTime < ProtectedTime.GetUTCTime().Ticks 
                && canUnlock;

            for (int i = 0; i < rewardsDayTimeSaveData.GenerateRewards.Count; i++)
            {
                if (rewardsDayTimeSaveData.GenerateRewards[i].State != RewardState.Collected)
                {
                    isFull = false;
                }
                // Opens the first Locked entry in list order. The UnLocked check below also sees
                // this entry, so it counts toward the return value.
                if (unLockNew && rewardsDayTimeSaveData.GenerateRewards[i].State == RewardState.Locked)
                {
                    unLockNew = false;
                    rewardsDayTimeSaveData.GenerateRewards[i].State = RewardState.UnLocked;
                }
                //Check if there is UnLocked item
                if (rewardsDayTimeSaveData.GenerateRewards[i].State == RewardState.UnLocked)
                {
                    isUnlocked = true;
                }
            }
            // The full rewards are unlocked so give new rewards
            if (isFull)
            {
                // Every entry is Collected, and an empty list also counts as full, so Day moves by
                // one batch and a fresh batch is generated. For example, Day 0 with maxDays 6
                // becomes 7.
                rewardsDayTimeSaveData.Day += maxDays + 1;
                // True while the reward pool holds more entries than one batch.
                rewardsDayTimeSaveData.MaxReward = maxDays + 1 < rewards.Count;
                rewardsDayTimeSaveData.GenerateRewards = DailyRewardsData.GenerateRewards(rewards, rewardsDayTimeSaveData, maxDays + 1);
                // Replacing a batch always restarts the one-day timer, even when the old timer had
                // not yet run out.
                giveNewRewards = true;
                save = true; 
                _showNewRewardsFx = true;
                //give new rewards
                for (int i = 0; i < rewardsDayTimeSaveData.GenerateRewards.Count; i++)
                {
                    // Opens the new batch's first Locked entry only if the daily timer allowed an
                    // unlock in this call.
                    if (unLockNew && rewardsDayTimeSaveData.GenerateRewards[i].State == RewardState.Locked)
                    {
                        unLockNew = false;
                        rewardsDayTimeSaveData.GenerateRewards[i].State = RewardState.UnLocked;
                        isUnlocked = true;
                        break;
                    }
                }
            }
            // unlock next reward
            if (giveNewRewards)
            {
                // The next unlock becomes possible one day from now on ProtectedTime's UTC clock.
                rewardsDayTimeSaveData.LastUnlockTime = ProtectedTime.GetUTCTime().AddDays(1).Ticks;
                save = true;
            }
            
            if (save)
            {
                // Saves the whole save object, which covers both tracks.
                DailyRewardsData.Save(saveData);
            }

            // True when any entry is UnLocked, that is, when something can be collected.
            return isUnlocked;
        }

        protected void SetDaysCountDown(int index)
        {
            if (DaysCountDown != null)
            {
                // An index below 1 uses the DayToGo term and anything else uses DaysToGo. For
                // example, 5 gives "5 " followed by the DaysToGo text.
                DaysCountDown.text = index + " " + ScriptLocalization.Get(index < 1 ? DayToGoLocalization : DaysToGoLocalization);
            }
            if (DaysCountDownObject != null)
            {
                // Shown only while at least one day remains.
                DaysCountDownObject.SetActive(index > 0);
            }
        }

        protected virtual void UpdateUI()
        {
            // The premium track shows while the toggle is on or a product is owned. For
            // non-owners, the premium batch can open an entry only when it is first generated.
            if(_premiumToggle || IsPurchased())
            {
                CheckRewardsState(true);
                UpdateUI(DailyRewardsData.PremiumRewards, saveData.PremiumReward, DailyRewardsData.PremiumMilestone);
            }else
            {
                CheckRewardsState(false);
                UpdateUI(DailyRewardsData.NormalRewards, saveData.NormalReward, DailyRewardsData.NormalMilestone);
            }
        }

        protected virtual void UpdateUI(List<RewardBase> rewards, RewardsDayTimeSaveData dayTimeSaveData, int milestone)
        {
            var DailyRewardsScrollItemDatas = new List<DailyRewardScrollItemData>();
            int scrollPart = 0;
            int unLockedCount = 0;
            int IndexScrollPart = -1;
            int count = dayTimeSaveData.GenerateRewards.Count;
            // Day grows by whole batches, so taking it modulo the pool size gives the label
            // offset. For example, Day 7 with 10 rewards labels the batch from day 8.
            int currentDay = dayTimeSaveData.Day % rewards.Count;
            for (int s = 0; s < count; s++)
            {
                GeneratedRewardSaveData rewardSaveData = dayTimeSaveData.GenerateRewards[s];
                DailyRewardScrollItemData DailyRewardScrollItemData = new DailyRewardScrollItemData()
                {
                    Day = currentDay + s + 1,
                    IsPremium = _premiumToggle,
                    Reward = DailyRewardsUtility.GetReward(rewards, rewardSaveData),
                    SaveData = rewardSaveData,
                    DailyRewardsUI = this,
                    UnlockDelay = (s + 1) * 0.8f,
                    PlayGlowEffect = _showNewRewardsFx
                };
                if (rewardSaveData.State == RewardState.UnLocked)
                {
                    // IndexScrollPart keeps the first UnLocked position and is used for focusing.
                    scrollPart = s;
                    if(IndexScrollPart == -1)
                    {
                        IndexScrollPart = s;
                    }
                }
                // Counts entries already opened, whether UnLocked or Collected.
                if (rewardSaveData.State != RewardState.Locked)
                {
                    unLockedCount++;
                }
                // Entries whose reward can't be resolved are left out of the displayed list.
                if (DailyRewardScrollItemData.Reward != null)
                {
                    DailyRewardsScrollItemDatas.Add(DailyRewardScrollItemData);
                }
            }
            // Finds the position of the next milestone item. The division is integer, so CeilToInt
            // gets a truncated value. With milestone 7, an unLockedCount of 3 gives 1/7 = 0 and
            // count 7, and an unLockedCount of 9 gives 7/7 = 1 and count 14.
            count = Mathf.CeilToInt((unLockedCount - 2) / milestone) * milestone + milestone;
            if (count < DailyRewardsScrollItemDatas.Count)
            {
                // The milestone item goes to FinalCollectButton. If the list is shorter, its last
                // item is used and count follows it.
                FinalCollectButton.SetPart(DailyRewardsScrollItemDatas[count]);
            }
            else if (DailyRewardsScrollItemDatas.Count != 0)
            {
                count = DailyRewardsScrollItemDatas.Count - 1;
                FinalCollectButton.SetPart(DailyRewardsScrollItemDatas[count]);
            }
            // Days left until the milestone. For example, count 7 with 3 opened entries shows 5.
            SetDaysCountDown(count - unLockedCount + 1);
            DailyRewardsScroll.UpdateElements(DailyRewardsScrollItemDatas);
            _showNewRewardsFx = false;
            if (IndexScrollPart != -1)
            {
                // Scrolls to the first collectable entry by its position in the generated batch.
                DailyRewardsScroll.FocusOnElement(IndexScrollPart);
            }
        }

        protected void OpenIAPMenu()
        {
            // Opens the menu by its fixed name. This is used when a non-owner tries to collect a
            // premium reward.
            MenuManager.Instance.OpenMenu("SpecialOffer_VIPSubscription", true, true);
        }

        /// <summary>
        /// Returns true once a claim has started. It returns false if the entry isn't UnLocked,
        /// another claim is running, or a non-owner tapped a premium entry.
        /// </summary>
        public virtual bool CollectReward(DailyRewardScrollItemData  dailyRewardScrollItemData, Vector3 effectPos)
        {
            if (dailyRewardScrollItemData.SaveData.State == RewardState.UnLocked && !_isCollectingReward)
            {
                // A premium entry viewed without ownership sends the player to the offer menu
                // instead of claiming.
                if (dailyRewardScrollItemData.IsPremium && _premiumToggle && !IsPurchased())
                {
                    OpenIAPMenu();
                    return false;
                }
                _isCollectingReward = true;

                // The claim starts 0.6 seconds later. The entry stays UnLocked until the reward's
                // callback runs, and until then the flag blocks repeat taps.
                DOVirtual.DelayedCall(0.6f, () =>
                {
                    dailyRewardScrollItemData.Reward.ClaimReward(
                    dailyRewardScrollItemData.SaveData,
                    effectPos,
                    () =>
                    {
                        // Marking the entry Collected before UpdateUI lets the refresh see a
                        // finished batch and replace it, and Save then stores that result. If the
                        // reward never invokes this callback, _isCollectingReward stays set.
                        dailyRewardScrollItemData.SaveData.State = RewardState.Collected;
                        _isCollectingReward = false;
                        UpdateUI();
                        DailyRewardsData.Save(saveData);
                    });
                });
                // Sent when the claim is scheduled, with the day label and the reward name built
                // into the event name.
                AnalyticsManager.CreateEvent("DailyLogin_Day_" + dailyRewardScrollItemData.Day + "_ItemName_" + dailyRewardScrollItemData.Reward.Name, string.Empty);
                return true;
            }
            return false;
        }

        private bool IsPurchased()
        {
            // Stays false when no products are listed.
            bool isPureased = false;
            for (int i = 0; i < _productCount; i++)
            {
                if (_products[i].IsPurchased)
                {
                    isPureased = true;
                    break;
                }
            }
            return isPureased;
        }
	}

}

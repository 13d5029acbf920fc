/*
 * Drives the endless-mode progress track: a scrolling row of wave slots where every 5th wave holds
 * a reward and every 20th a big reward, plus a preview of the next big reward, a bobbing arrow
 * over the current wave and two ship-health bars. Progress is saved in SecurePlayerPrefs as one
 * absolute wave number and split here into a 100-wave cycle and a wave index inside it. The first
 * cycle draws rewards from Data.Rewards, while later cycles rotate through Data's infinite reward
 * lists. Callers advance progress with SetWave or roll it back with ResetToCheckpoint. The
 * DummyScroll overrides size each slot, hand out pooled buttons by kind, fill them and recycle
 * them.
 */
using DG.Tweening;
using DG.Tweening.Core;
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Quests;
using WelbeVel.Serialize;

namespace WelbeVel.Endless
{
    public class EndlessRewardsUI : DummyScroll
    {
        [HeaderAttribute("Data")]
        public EndlessRewardsData Data;
        [HeaderAttribute("Prefabs")]
        public WaveReward RewardPrefab;
        public WaveReward BigRewardPrefab;
        public WaveButton WaveButtonPrefab;
        [HeaderAttribute("Waves")]
        public Transform WaveIndicator;
        public WaveReward RewardPreview;


        [HeaderAttribute("Health")]
        public EndlessHealthUI GemHealthBar;
        public EndlessHealthUI AdHealthBar;
        public System.Action OnClaimedReward;

        private bool arrowActive;
        private Tween arrowTween;
        private Vector3 arrowPos;
        private Vector3 arrowOffset;
        /// <summary>
        /// Current 100-wave cycle; the absolute wave is cycle * 100 + curWave.
        /// </summary>
        private int cycle;
        private int curCheckpoint;



        /// <summary>
        /// Set by Start after its 0.2 s delay; until then SetWave skips focusing and defers
        /// SetCurrentWave.
        /// </summary>
        private bool initialized;
        public bool InitializeWithCheckpoint = true;

        private Vector3 containerPos = new Vector3();
        private float containerSize = -1;
        /// <summary>
        /// Wave index within the current cycle; -1 until Awake or SetWave sets it.
        /// </summary>
        private int curWave = -1;
        /// <summary>
        /// Wave whose reward is waiting to be claimed, or -1 when there is none.
        /// </summary>
        private int collectableWave = -1;
        private int _waveCount = -1;

        /// <summary>
        /// Five waves per reward entry, so 20 entries give 100 waves; FocusOnCurrentWave relies on
        /// this cache having been filled.
        /// </summary>
        protected override int waveCount
        {
            get
            {
                if (_waveCount == -1)
                {
                    _waveCount = Data.Rewards.Count * 5;
                }

                return _waveCount;
            }
        }

        /// <summary>
        /// Slot widths for the scroll; REWARD_SIZE (100) also serves as the number of waves per
        /// cycle in the arithmetic below.
        /// </summary>
        private const int BUTTON_SIZE = 10;
        private const int REWARD_SIZE = 100;
        private const int BIG_REWARD_SIZE = 200;


        private List<WaveButton> normalButtons = new List<WaveButton>();
        private List<WaveButton> rewardButtons = new List<WaveButton>();

        [HideInInspector]
        public HealthModifierSaveData PlayerHealthModifier;

        private WaveButton BigRewardButton;

        private void OnEnable()
        {
            string data = SecurePlayerPrefs.GetString("EndlessHealthModifer", string.Empty);
            // If deserialization yields null, a fresh modifier is used.
            PlayerHealthModifier = data.JsonDeserializeFromString<HealthModifierSaveData>() ?? new HealthModifierSaveData();

            var total = PlayerHealthModifier.GetTotalExponantial();
            GemHealthBar.SetHealth(total);
            AdHealthBar.SetHealth(total);
        }

        protected override void Awake()
        {
            GemHealthBar.OnRepair = OnShipRepair;
            AdHealthBar.OnRepair = OnShipRepair;

            // Progress is read from the save only if SetWave has not already set curWave; a stored
            // 237, for example, becomes cycle 2 and curWave 37.
            if (curWave == -1)
            {
                curCheckpoint = SecurePlayerPrefs.GetInt("CurrentEndlessCheckpoint", 0);

                curWave = curCheckpoint;
                if (curWave >= REWARD_SIZE)
                {
                    cycle = Mathf.FloorToInt(curWave / 100f);
                    curWave -= cycle * REWARD_SIZE;
                }
            }

            base.Awake();
            RewardPreview.Init();
            SetPreviewReward(curWave);
        }

        protected override void Start()
        {
            base.Start();

            // The last argument makes the delay run on unscaled time, so it fires even at time
            // scale zero; only then is the view focused.
            DOVirtual.DelayedCall(0.2f, () =>
            {
                initialized = true;
                FocusOnCurrentWave(true);
            }, true);
        }



        protected override void SetWaveButton(WaveButton button, int wave)
        {
            // Passes the absolute wave, e.g. cycle 1 and wave 4 give 104.
            button.SetUI(cycle * REWARD_SIZE + wave);

            // Zero for every fifth slot (indexes 4, 9, 14...), which are reward buttons.
            int notRelevant = (wave + 1) % 5;
            if (notRelevant == 0)
            {

                QuestReward reward = GetReward(wave);

                WaveReward rewardButton = (WaveReward)button;
                SetRewardButton(rewardButton, reward);

                //Fade out preview reward after 20 waves because we use a transparent 100-reward after that
                if (cycle == 0 && (wave + 1) % 20 == 0)
                {
                    RewardPreview.CanvasGroup.DOFade(0, 0.5f).SetUpdate(true);
                }
            }

            // Passed waves show Collected, except the one with a pending claim, which shows
            // UnLocked.
            if (wave < curWave)
            {

                if (collectableWave == wave)
                {
                    button.SetState(RewardState.UnLocked);
                }
                else
                {
                    button.SetState(RewardState.Collected);
                }
            }
            else if (wave == curWave)
            {

                // The arrow anchors on this button's local position plus its ArrowOffset, then
                // bobs 30 units up and back every second, endlessly and on unscaled time.
                arrowActive = true;
                arrowOffset = button.Dummy.Pos;
                arrowOffset.x += button.ArrowOffset.x;
                arrowOffset.y += button.ArrowOffset.y;

                arrowTween = DOVirtual.Float(arrowOffset.y, arrowOffset.y + 30, 1, (value) =>
                {
                    arrowPos.y = value;
                    RefreshArrowPosition();
                }).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);

                WaveIndicator.gameObject.SetActive(true);

                // A reward slot that is the current wave stays locked; it only becomes claimable
                // once passed.
                if (notRelevant == 0)
                {
                    button.SetState(RewardState.Locked);
                }
                else if (collectableWave == wave)
                {
                    button.SetState(RewardState.UnLocked);
                }
                else
                {
                    button.SetState(RewardState.Current);
                }
            }
            else
            {
                button.SetState(RewardState.Locked);
            }

        }

        public void SetWave(int wave, bool canClaimReward = false, bool newlyUnlockedWave = false)
        {
            // Waves below the current one are ignored; ResetToCheckpoint is the path for rolling
            // back.
            if (wave < curWave)
            {
                return;
            }

            curWave = wave;


            // Normally splits an absolute wave into cycle and index. With a claim pending on a 100
            // boundary the split is skipped, so curWave stays 100 and the claim targets wave 99,
            // the last reward of the finishing cycle; Save still stores the right absolute value.
            if (!(canClaimReward && curWave % REWARD_SIZE == 0))
            {
                if (curWave >= REWARD_SIZE)
                {
                    int tempCycle = Mathf.FloorToInt(curWave / 100f);

                    cycle = tempCycle;
                    curWave -= cycle * REWARD_SIZE;
                }

            }

            if (initialized)
                FocusOnCurrentWave(false);


            // A claimable wave is not saved here; ClaimReward saves once the reward is taken.
            if (canClaimReward)
            {
                collectableWave = curWave - 1;
            }
            else
            {
                if (newlyUnlockedWave)
                {
                    collectableWave = curWave;
                }

                Save();
            }


            // Before initialization, SetCurrentWave is pushed 0.25 s out, just past Start's 0.2 s
            // delay.
            if (!initialized)
            {
                DOVirtual.DelayedCall(0.25f, () =>
                {
                    SetCurrentWave(curWave);
                }, true);
            }
            else
            {
                SetCurrentWave(curWave);
            }


            SetPreviewReward(curWave);

            // Past the last slot there is no current button, so the arrow is hidden.
            if (curWave >= waveCount)
            {
                WaveIndicator.gameObject.SetActive(false);
            }
        }

        public void ResetToCheckpoint(int currentWave, Action callback)
        {

            // Rolls back to the last multiple of five strictly below currentWave: 13 gives 10, and
            // 10 gives 5.
            int newWave = Mathf.FloorToInt((currentWave - 1) / 5f) * 5;

            DOVirtual.DelayedCall(0.5f, () =>
            {

                curWave = newWave;

                if (curWave >= REWARD_SIZE)
                {
                    cycle = Mathf.FloorToInt(curWave / 100f);
                    curWave -= cycle * REWARD_SIZE;
                }

                float delay = 0.5f;
                int j = 0;

                // Refreshes each wave from currentWave down to newWave, one every 0.5 s (13 to 10
                // at 0, 0.5, 1.0 and 1.5 s), and runs callback after the last; tempI gives each
                // closure its own copy of i.
                for (int i = currentWave; i >= newWave; i--)
                {
                    int tempI = i;

                    if (i == newWave)
                    {
                        DOVirtual.DelayedCall(delay * j, () =>
                        {
                            RefreshWave(tempI);
                        }, true).OnComplete(() => { callback(); });
                    }
                    else
                    {
                        DOVirtual.DelayedCall(delay * j, () =>
                        {
                            RefreshWave(tempI);
                        }, true);

                    }


                    j++;
                }

                Debug.Log("Saving wave: " + newWave);

                // The checkpoint is written as soon as the outer delay fires, without waiting for
                // the refresh steps.
                SecurePlayerPrefs.SetInt("CurrentEndlessCheckpoint", newWave);
            }, true);
        }

        private void FocusOnCurrentWave(bool refresh = false)
        {
            // Does nothing until the waveCount getter has run and filled its cache.
            if (_waveCount == -1)
                return;

            if (curWave >= 0)
            {
                // Scrolls so the slot before curWave, or slot 0 when curWave is 0, sits 400 units
                // in: a dummy at x 1200 gives a container x of -800.
                float xPos = 0;
                if (curWave != 0 && curWave / 100f != 0)
                {
                    xPos = -GetDummy(curWave - 1).PosX + 400;
                }
                else
                {
                    xPos = -GetDummy(0).PosX + 400;
                }

                scrollPos.x = xPos;
                Container.localPosition = scrollPos;
                // Zeroing velocity stops leftover scroll inertia from drifting the view off the
                // focused slot.
                ScrollRect.velocity = Vector2.zero;
            }

            SetDummiesInView();
        }

        private QuestReward GetReward(int wave)
        {
            // Reward slots are waves 4, 9, 14..., so trueWave is a multiple of five; in the first
            // cycle wave 9 maps to Data.Rewards[1].
            int trueWave = wave + 1;

            //1st cycle
            if (cycle == 0)
            {
                return Data.Rewards[(trueWave / 5) - 1];
            }
            //endless cycle
            else
            {
                //get pity counter
                int specialPity = trueWave % 20;
                // In later cycles every fourth reward (trueWave a multiple of 20) comes from the
                // special list, cycling through four entries: wave 39 gives superCycle 2 and
                // special index 1.
                int superCycle = Mathf.FloorToInt(trueWave / 20f);

                if (specialPity == 0)
                {
                    return Data.GetInfiniteSpecialReward((superCycle - 1) % 4);
                }
                else
                {
                    // Counts reward slots so far minus the special ones: wave 44 is normal reward
                    // 7 (45 / 5 - 2), giving index 2.
                    int normalPity = (trueWave / 5) - superCycle;
                    return Data.GetInfiniteNormalReward((normalPity - 1) % 4);
                }
            }
        }

        private void ClaimReward()
        {
            // Clearing the pending claim first makes later SetWaveButton calls show the slot as
            // Collected.
            collectableWave = -1;

            // The reward claimed is the one for the wave just before curWave, whichever button
            // raised the click.
            QuestReward reward = GetReward(curWave - 1);

            // Exact type match; a chest reward gets the current wave index as its level.
            if (reward.GetType() == typeof(ChestReward))
            {
                ChestReward chest = (ChestReward)reward;

                chest.CustomLevel = curWave;
            }

            WaveDummy dummy = GetDummy(curWave - 1);
            Vector3 pos = dummy.WorldPos;


            reward.ClaimReward(pos);
            if (OnClaimedReward != null)
            {
                OnClaimedReward();
            }
            Save();
        }

        private void Save()
        {
            Debug.Log("Saving wave: " + curWave);
            // Stores the absolute wave, e.g. cycle 2 and curWave 37 save as 237, matching how
            // Awake splits it.
            SecurePlayerPrefs.SetInt("CurrentEndlessCheckpoint", (cycle * 100) + curWave);
        }

        private void SetRewardButton(WaveReward button, QuestReward data)
        {
            button.SetIcon(data.Icon, data.ImageScale);
            button.SetItemAmountText(data.Amount);
            button.SetName(data.Name);
            // Every reward button's click goes to ClaimReward, which works out the reward itself.
            button.OnClick = ClaimReward;
        }

        private void SetPreviewReward(int wave)
        {
            if (cycle == 0)
            {
                // Finds the next big reward at or after wave: wave 23 gives ceil(24/20) = 2, index
                // 7, label 39; wave 0 gives index 3, label 19.
                int nextReward = Mathf.CeilToInt((wave + 1) / 20f);
                nextReward = (nextReward * 4) - 1;


                if (nextReward < Data.Rewards.Count)
                {
                    QuestReward reward = Data.GetReward(nextReward);

                    SetRewardButton(RewardPreview, reward);
                    RewardPreview.SetUI(((nextReward + 1) * 5) - 1);

                    return;
                }

            }

            // Outside the first cycle, or past the last reward entry, the preview is hidden.
            RewardPreview.gameObject.SetActive(false);
        }

        private void RefreshArrowPosition()
        {
            if (!arrowActive)
                return;

            // x follows the scroll position so the arrow stays over its button; y comes from the
            // bobbing tween.
            arrowPos.x = arrowOffset.x + scrollPos.x;
            arrowPos.z = arrowOffset.z;
            WaveIndicator.localPosition = arrowPos;
        }

        protected override void OnScrollMoved(Vector2 change)
        {
            base.OnScrollMoved(change);

            RefreshArrowPosition();
        }

        protected override int GetSizeForDummy(int reward)
        {
            // The 20th check must come first, since every multiple of 20 is also a multiple of 5.
            if ((reward + 1) % 20 == 0)
            {
                return BIG_REWARD_SIZE;
            }
            if ((reward + 1) % 5 == 0)
            {
                return REWARD_SIZE;
            }
            else
            {
                return BUTTON_SIZE;
            }
        }

        protected override WaveButton GetButtonForDummy(WaveDummy dummy)
        {
            //reward
            int notRelevant = (dummy.CurrentIndex + 1) % 20;
            if (notRelevant == 0)
            {

                // Big reward slots share one lazily created instance rather than a pool.
                if (BigRewardButton == null)
                {
                    BigRewardButton = Instantiate(BigRewardPrefab, Viewport);
                    BigRewardButton.Init();
                }

                BigRewardButton.GameObject.SetActive(true);
                return BigRewardButton;
            }
            else if ((dummy.CurrentIndex + 1) % 5 == 0)
            {
                WaveReward reward = null;

                // Buttons come from the front of the matching pool, or are instantiated under
                // Viewport when the pool is empty.
                if (rewardButtons.Count > 0)
                {
                    reward = (WaveReward)rewardButtons[0];
                    rewardButtons.RemoveAt(0);
                    reward.GameObject.SetActive(true);
                }
                else
                {
                    reward = Instantiate(RewardPrefab, Viewport);
                    reward.Init();
                }

                return reward;
            }
            else
            {
                WaveButton button = null;

                if (normalButtons.Count > 0)
                {

                    button = normalButtons[0];
                    normalButtons.RemoveAt(0);
                    button.GameObject.SetActive(true);
                }
                else
                {
                    button = Instantiate(WaveButtonPrefab, Viewport);
                    button.Init();
                }


                return button;
            }
        }

        protected override void RemoveButton(WaveButton button)
        {
            base.RemoveButton(button);

            // Removing the current wave's button stops the arrow tween and hides the indicator,
            // since there is nothing left to point at.
            if (button.CurrentWave == curWave)
            {
                if (arrowTween != null)
                    arrowTween.Kill(false);

                arrowActive = false;
                WaveIndicator.gameObject.SetActive(false);
            }


            button.GameObject.SetActive(false);

            int notRelevant = (button.CurrentWave + 1) % 20;
            // The shared big reward button is not pooled; in the first cycle, its leaving view
            // fades the preview back in, aimed at the first wave still in view (-1 means none).
            if (notRelevant == 0)
            {
                if (cycle == 0)
                {
                    int firstWave = GetFirstWaveInView();

                    if (firstWave != -1)
                    {
                        RewardPreview.CanvasGroup.DOFade(1, 0.5f).SetUpdate(true);
                        SetPreviewReward(firstWave);
                    }
                }

            }
            else if ((button.CurrentWave + 1) % 5 == 0)
            {
                rewardButtons.Add(button);
            }
            else
            {
                normalButtons.Add(button);
            }
        }

        protected override void OnDummiesSet()
        {
            //Hacking this because sizeDelta seems to change
            DOVirtual.DelayedCall(0.25f, () =>
            {
                containerSize = -Container.sizeDelta.x;
            }, true);
        }

        public void SetHealth(float health, bool healed = false)
        {
            // The modifier is updated before either bar reads its Health.
            PlayerHealthModifier.Add(health, true);


            // A heal is animated from the slot of the last passed wave, or from this object when
            // that dummy is null.
            if (healed)
            {
                WaveDummy dummy = GetDummy(curWave - 1);
                Vector2 dummyPos;

                if (dummy == null)
                {
                    Debug.Log("Dummy is null, curWave is: " + curWave);
                    dummyPos = transform.position;
                }
                else
                {
                    dummyPos = dummy.WorldPos;
                }


                GemHealthBar.SetHealth(PlayerHealthModifier.Health, healed, dummyPos);
            }
            else
            {
                GemHealthBar.SetHealth(PlayerHealthModifier.Health);
            }

            // The ad bar is always updated without an effect.
            AdHealthBar.SetHealth(PlayerHealthModifier.Health);
        }

        private void OnShipRepair()
        {
            // Repair resets and saves the modifier immediately, then refreshes both bars and, when
            // an EndlessManager instance exists, its live player health too.
            PlayerHealthModifier.Reset(true);
            SecurePlayerPrefs.SetString("EndlessHealthModifer", PlayerHealthModifier.JsonSerializeToString());



            float total = PlayerHealthModifier.GetTotalExponantial();
            GemHealthBar.SetHealth(total);
            AdHealthBar.SetHealth(total);


            if (EndlessManager.Instance != null)
            {
                EndlessManager.Instance.PlayerHealth.Reset(true);
            }
        }
    }
}

/*
 * Shows one day of the daily reward list. SetPart copies the day number, reward icon, amount, name
 * and premium flag from the item data into the UI, then drives the Animator from the saved reward
 * state. Setstate is the only place that switches animations and toggles the claim button and
 * cross, and it remembers the last state so a repeated call with the same state does nothing. A
 * click on any listed button while unlocked asks the owning rewards UI to collect, and on success
 * plays a fading glow and the Claim trigger.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WelbeVel.UI;

namespace WelbeVel.DailyReward
{
    public class DailyRewardsScrollItem : MenuPart<DailyRewardScrollItemData>, IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        [Header("Text")]
        public Text CollectedText;
        public Text ItemNameText;
        public Text ItemAmountText;
        public Text DayText;

        [Header("Image")]
        public Image BlackAndWhiteOverlay;
        public Image LockImage;
        public Image Glow;
        public Image RotationGlow;
        public Image Icon;
        public Image Cross;

        [Header("Button")]
        public UIButton[] Buttons;
        public GameObject ClaimButton;

        [Header("Colors")]
        public Color NormalColor = Color.white;
        public Color PremiumColor = Color.white;

        [Header("Animtion")]
        public Animator Animator;
        public RewardState CurrentState
        {
            get { return _currentState; }
        }
        /// <summary>
        /// Seconds that Setstate waits, for the UnLocked state, between starting the locked
        /// animation and playing the unlock animation.
        /// </summary>
        public float UnlockDelay { get; set; }

        /// <summary>
        /// Staggers the item's animations: Setstate writes ButtonIndex * 0.2 to the AnimOffset
        /// parameter, so index 3 gives 0.6.
        /// </summary>
        public int ButtonIndex { get; set; }

        protected Tween _animTween, _glowTween, _unlockTween;

        protected DailyRewardScrollItemData _currentScrollItemData;
        public RewardState _currentState;

        protected int _lockedButtonAnim;
        protected int _unlock;
        protected int _collectedButtonAnim;

        protected override void Awake()
        {
            base.Awake();

            _lockedButtonAnim = Animator.StringToHash("LockedButtonAnim");
            _unlock = Animator.StringToHash("Unlock");
            _collectedButtonAnim = Animator.StringToHash("CollectedButtonAnim");
        }

        public override void SetPart(DailyRewardScrollItemData itemData)
        {
            base.SetPart(itemData);

            SetDay(itemData.Day);
            SetIcon(itemData.Reward.GetIcon(itemData.SaveData), itemData.Reward.ImageScale);
            SetItemAmountText(itemData.Reward.GetItemAmount(itemData.SaveData));
            SetName(itemData.Reward.GetName(itemData.SaveData));
            Setstate(itemData.SaveData.State);
            SetGlowColor(itemData.IsPremium);

            // Stored before PlayGlowEffect runs, because PlayGlowEffect writes PlayGlowEffect =
            // false into this field; the flag is then cleared on the data just set and not on the
            // previous one.
            _currentScrollItemData = itemData;

            if (itemData.PlayGlowEffect) PlayGlowEffect();
        }

        protected virtual void OnEnable()
        {
            if (Glow != null) Glow.gameObject.SetActive(false);

            foreach (UIButton uIButton in Buttons)
            {
                if (uIButton != null)
                    uIButton.onClick.AddListener(OnButtonClick);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            foreach (UIButton uIButton in Buttons)
            {
                if (uIButton != null)
                    uIButton.onClick.RemoveListener(OnButtonClick);
            }

            // With the state forgotten, the next Setstate after re-enabling runs in full and
            // replays the animation, unless the new state is None.
            _currentState = RewardState.None;
        }

        public void SetGlowColor(bool isPremium)
        {
            if (RotationGlow != null) RotationGlow.color = isPremium ? PremiumColor : NormalColor;
        }

        public void Setstate(RewardState state)
        {
            if (state == _currentState) return;

            // Stops a pending delayed unlock, so switching to Collected before UnlockDelay has
            // passed does not later play the unlock animation over it.
            if (_animTween != null)
                _animTween.Kill();
            if (_unlockTween != null)
                _unlockTween.Kill();

            Animator.StopPlayback();

            switch (state)
            {
                case RewardState.Locked:
                    Animator.Play(_lockedButtonAnim, -1, 0f);
                    break;
                case RewardState.UnLocked:
                    Animator.Play(_lockedButtonAnim, -1, 0f);
                    _unlockTween = DOVirtual.DelayedCall(UnlockDelay, () =>
                    {
                        Animator.Play(_unlock, -1, 0f);
                    });
                    break;
                case RewardState.Collected:
                    Animator.Play(_collectedButtonAnim, -1, 0f);
                    break;
                // Any other state, such as None, plays no animation, but the code below still
                // hides the claim button and the cross.
                default:
                    break;
            }

            Animator.SetFloat("AnimOffset", ButtonIndex * 0.2f);

            if (ClaimButton != null)
                ClaimButton.SetActive(state == RewardState.UnLocked);
            if (Cross != null)
                Cross.gameObject.SetActive(state == RewardState.Collected);

            _currentState = state;
        }

        public void PlayGlowEffect()
        {
            if (Glow == null) return;

            if(_glowTween != null) _glowTween.Kill();

            Glow.gameObject.SetActive(true);
            Glow.color = new Color(1, 1, 1, 0);

            // Fades alpha from 0 to 0.7 in 0.1 seconds, then to 0 in 0.75 seconds, and then hides
            // the image. SetUpdate(true) makes both fades ignore Time.timeScale. _glowTween is
            // replaced by the second fade, so a later call kills whichever part is running.
            _glowTween = Glow.DOFade(0.7f, 0.1f).SetUpdate(true).OnComplete(
                () =>
                {
                    _glowTween = Glow.DOFade(0, 0.75f).OnComplete(
                    () =>
                    {
                        Glow.gameObject.SetActive(false);
                    }).SetUpdate(true);
                }
            );

            // Clears the flag so that a later SetPart with this same data does not play the glow
            // again.
            _currentScrollItemData.PlayGlowEffect = false;
        }

        public void SetItemAmountText(string value)
        {
            if (ItemAmountText != null)
                ItemAmountText.text = value;
        }

        public void SetName(string value)
        {
            if (ItemNameText != null)
                ItemNameText.text = value;
        }

        public void SetIcon(Sprite icon, float scale = 1)
        {
            if (Icon != null)
            {
                Icon.sprite = icon;
                Icon.transform.localScale = new Vector3(scale, scale, scale);
            }
        }

        public void SetDay(int value)
        {
            if (DayText != null)
                DayText.text = ScriptLocalization.Get("GemMine/Day") + " " + value;
        }

        public void SetDay(string value)
        {
            if (DayText != null)
                DayText.text = value;
        }

        protected void OnButtonClick()
        {
            // The icon's world position is passed to CollectReward, and the glow and Claim trigger
            // play only when that call returns true.
            if (CurrentState == RewardState.UnLocked && _currentScrollItemData != null)
                if (_currentScrollItemData.DailyRewardsUI.CollectReward(_currentScrollItemData, Icon.transform.position))
                {
                    PlayGlowEffect();
                    Animator.SetTrigger("Claim");
                }
        }

        #region Drag Handler

        public void OnDrag(PointerEventData eventData)
        {
            // Each drag callback is forwarded only when its delegate is set; OnBeginDrag also
            // passes this item.
            if (onDragging != null)
                onDragging(eventData);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (onDragStarted != null)
                onDragStarted(this, eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (onDragEnded != null)
                onDragEnded(eventData);
        }

        #endregion
    }
}

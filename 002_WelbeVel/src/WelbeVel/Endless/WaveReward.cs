/*
 * A WaveButton variant for reward slots that shows an item's icon, name and amount and plays an
 * Animator state for each RewardState. Its UI buttons are wired to OnButtonClick only while
 * enabled. A click acts only in the UnLocked state: it plays the glow and the Claim trigger, runs
 * the owner-supplied OnClick, then switches to Collected. SetState also shows the claim button
 * only when UnLocked and the cross only when Collected.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;

namespace WelbeVel.Endless
{
    public class WaveReward : WaveButton
    {
        [HeaderAttribute("Text")]
        public Text CollectedText;
        public Text ItemNameText;
        public Text ItemAmountText;

        [HeaderAttribute("Image")]
        public Image BlackAndWhiteOverlay;
        public Image LockImage;
        public Image Glow;
        public Image Icon;
        public GameObject Cross;
        public CanvasGroup CanvasGroup;

        [HeaderAttribute("Button")]
        public UIButton[] Buttons;
        public GameObject ClaimButton;
        public System.Action OnClick;

        protected Tween _animTween;
        protected Tween _glowTween;

        protected override void OnEnable()
        {
            base.OnEnable();

            if (Glow != null)
            {
                Glow.gameObject.SetActive(false);
            }

            // Empty entries in Buttons are skipped, and OnDisable applies the same check so
            // removal matches what was added.
            for (int i = 0; i < Buttons.Length; i++)
            {
                if (Buttons[i] != null)
                {
                    Buttons[i].onClick.AddListener(OnButtonClick);
                }
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            for (int i = 0; i < Buttons.Length; i++)
            {
                if (Buttons[i] != null)
                {
                    Buttons[i].onClick.RemoveListener(OnButtonClick);
                }
            }
        }

        public override void SetState(RewardState state)
        {
            // Repeating the current state does nothing, so its animation is not restarted;
            // _currentState comes from WaveButton.
            if (_currentState == state) return;

            if (_animTween != null)
                _animTween.Kill();

            switch (state)
            {
                case RewardState.Locked:
                    Animator.Play("LockedButtonAnim", -1, 0);


                    break;
                // Current plays no animation; only the claim button and cross below change.
                case RewardState.Current:

                    break;
                case RewardState.UnLocked:
                    // Starts from the locked look, then plays Unlock after UnlockDelay seconds on
                    // unscaled time, so the slot visibly opens.
                    Animator.Play("LockedButtonAnim", -1, 0);

                    DOVirtual.DelayedCall(UnlockDelay, () =>
                    {
                        Animator.Play("Unlock", -1, 0);
                    }, true).SetUpdate(true);

                    break;
                case RewardState.Collected:
                    Animator.Play("CollectedButtonAnim", -1, 0);
                    break;
            }


            if (ClaimButton != null)
            {
                ClaimButton.SetActive(state == RewardState.UnLocked);
            }


            if (Cross != null)
            {
                Cross.SetActive(state == RewardState.Collected);
            }

            _currentState = state;
        }

        public void PlayGlowEffect()
        {
            if (Glow == null) return;

            // A repeat call kills the running fade first, so two sequences never fight over the
            // alpha.
            if (_glowTween != null)
                _glowTween.Kill();

            Glow.gameObject.SetActive(true);
            // Glow starts transparent, fades to 0.7 alpha in 0.1 s, then back to 0 over 0.75 s and
            // hides, with both fades ignoring time scale.
            Glow.color = new Color(1, 1, 1, 0);
            _glowTween = Glow.DOFade(0.7f, 0.1f).SetUpdate(true).OnComplete(() =>
            {
                _glowTween = Glow.DOFade(0, 0.75f).OnComplete(() =>
                   {
                       Glow.gameObject.SetActive(false);
                   }).SetUpdate(true);
            });
        }

        public void SetItemAmountText(string value)
        {
            if (ItemAmountText != null)
            {
                ItemAmountText.text = value;
            }
        }

        public void SetName(string value)
        {
            if (ItemNameText != null)
            {
                ItemNameText.text = value;
            }
        }

        public void SetIcon(Sprite icon, float scale = 1)
        {
            if (Icon != null)
            {
                Icon.sprite = icon;
                Icon.transform.localScale = new Vector3(scale, scale, scale);
            }
        }

        protected void OnButtonClick()
        {
            if (CurrentState == RewardState.UnLocked && OnClick != null)
            {
                PlayGlowEffect();
                Animator.SetTrigger("Claim");
                OnClick();
                // Switching to Collected after OnClick makes any further click on this button do
                // nothing.
                SetState(RewardState.Collected);
            }
        }
    }
}

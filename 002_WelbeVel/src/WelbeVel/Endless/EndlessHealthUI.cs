/*
 * Drives the endless mode's ship health bar and its repair button, paid with one IAP currency unit
 * or with a reward video as chosen by PayWith. SetHealth either sets the bar directly or, for
 * heals, sends five blobs that each add a share of the gain when they arrive. Below full health
 * the button is enabled and the panel is fully opaque. A repair fills the bar to full, disables
 * and dims the button, and reports through OnRepair.
 */
using System;

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

using WelbeVel.Analytics;
using WelbeVel.Currency;
using WelbeVel.UI;
using WelbeVel.Ads;

namespace WelbeVel.Endless
{
    public class EndlessHealthUI : MonoBehaviour
    {
        public PayWith PayWith;

        [SerializeField]
        protected Image shipHealthBar;

        [SerializeField]
        protected UIButton repairShipButton;
        [SerializeField]
        protected Text shipRepairCostText;

        [SerializeField]
        protected Transform GoldLocation;

        [SerializeField]
        protected CanvasGroup canvasGroup;

        [Header("Animation")]
        public CurrencyAnim HealthFXPrefab;
        public Transform HealthAnimationTarget;
        private CurrencyAnim[] _currencyFX;

        protected int repairCost;

        /// <summary>
        /// Called after every repair; RepairShip logs an error when nothing is assigned.
        /// </summary>
        public Action OnRepair;

        private const int MAXBLOBCOUNT = 5;

        private void Awake()
        {
            repairShipButton.onClick.AddListener(RepairClicked);
        }

        /// <summary>
        /// health is a fill fraction from 0 to 1; animStartPos is only used when healed is true.
        /// </summary>
        public void SetHealth(float health, bool healed = false, Vector3 animStartPos = new Vector3())
        {
            if (healed)
            {
                // The bar is not set directly here. Each of the five blobs adds a fifth of the gap
                // when it lands: going from 0.4 to 0.9, every blob adds 0.1, ending at 0.9.
                PlayHealthAnimation(animStartPos, HealthAnimationTarget.position, (health - shipHealthBar.fillAmount) / MAXBLOBCOUNT);
            }
            else
            {
                shipHealthBar.fillAmount = health;
            }

            if (health < 1f)
            {
                switch (PayWith)
                {
                    case PayWith.Gems:
                        shipRepairCostText.text = "1"; // gem cost for repair
                        // This analytics event is sent on every SetHealth call below full health
                        // while paying with gems, not only when a repair is made.
                        AnalyticsManager.CreateEvent("Endless_Repair_Gem", string.Empty);
                        // Any positive IAP balance enables the button, which matches the single
                        // unit charged in RepairWithGems.
                        repairShipButton.Interactable = Account.Instance.IapCurrencyProperty.Property > 0;
                        break;
                    case PayWith.Ad:
                        repairShipButton.Interactable = true;
                        break;
                }
                canvasGroup.alpha = 1f;
            }
            else
            {
                repairShipButton.Interactable = false;
                canvasGroup.alpha = 0.5f;
                switch (PayWith)
                {
                    case PayWith.Gems:
                    case PayWith.Money:
                        shipRepairCostText.text = "0";
                        break;
                }
            }
        }

        private void PlayHealthAnimation(Vector3 startPos, Vector3 endPos, float healthPerBlob)
        {
            // The blob pool is built on the first heal, parented under this object, with a fixed
            // 0.5 second linear flight.
            if (_currencyFX == null)
            {
                GameObject goFx = new GameObject("HealthFX");
                Transform fxParent = goFx.transform;
                fxParent.parent = transform;
                fxParent.localPosition = Vector3.zero;
                fxParent.localScale = Vector3.one;

                _currencyFX = new CurrencyAnim[MAXBLOBCOUNT];
                for (int i = 0; i < MAXBLOBCOUNT; i++)
                {
                    var fx = Instantiate(HealthFXPrefab, fxParent);
                    fx.Duration = 0.5f;
                    fx.Ease = DG.Tweening.Ease.Linear;
                    _currencyFX[i] = fx;
                }
            }

            for (int i = 0; i < MAXBLOBCOUNT; i++)
            {
                // Blobs launch 0.2 seconds apart, so a full heal lands over about 0.8 + 0.5 = 1.3
                // seconds.
                _currencyFX[i].Play(startPos, endPos, false, () =>
                {
                    shipHealthBar.fillAmount += healthPerBlob;
                }).SetDelay(i * 0.2f);
            }
        }

        protected virtual void RepairClicked()
        {
            switch(PayWith)
            {
                case PayWith.Gems:
                    RepairWithGems();
                    break;
                case PayWith.Ad:
                    AnalyticsManager.CreateEvent("VideoRewards", "Repair in Endless");
                    // The repair runs in RepairWithAd, passed as the video's callback, rather than
                    // at once.
                    VideoAdHandler.ShowRewardVideo(RepairWithAd);
                    break;
                default:
                    Debug.LogError("Enum choice not supported.");
                    break;
            }
        }

        protected virtual void RepairWithGems()
        {
            // One unit is charged through the currency property, and the repair happens only if
            // that purchase succeeds.
            if (Account.Instance.IapCurrencyProperty.PurchaseItem(1, GoldLocation.position, "EndlessShipRepair", false))
            {
				RepairShip();
				shipRepairCostText.text = "0"; // gem cost for repair
            }
        }

        protected virtual void RepairWithAd()
        {
            RepairShip();
            shipRepairCostText.text = string.Empty;
        }

        protected virtual void RepairShip()
        {
            // animate ship health up
            shipHealthBar.DOFillAmount(1, 1.2f).SetEase(DG.Tweening.Ease.OutBounce).SetUpdate(true);
            // The button stays disabled until a later SetHealth call below full health enables it
            // again.
            repairShipButton.Interactable = false;
            canvasGroup.alpha = 0.5f;
            if (OnRepair != null)
            {
                OnRepair();
            }
            else
            {
                Debug.LogError("Ship repaired, but callback is null");
            }
        }
    }
}

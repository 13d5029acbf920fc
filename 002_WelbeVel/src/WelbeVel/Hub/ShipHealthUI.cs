/*
 * Shows the saved ship health as a bar and offers a repair paid with hard currency, gems or a
 * rewarded ad, depending on PayWith. CheckHealth sets the cost label, button state and panel
 * opacity. It runs on enable, when the current ship changes and when saved health changes. A click
 * goes through RepairClicked to one of three payment paths, and each success ends in RepairShip.
 * repairCost is computed in CheckHealth and later charged by RepairWithMoney, so a money repair
 * costs the last figure shown.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Analytics;
using WelbeVel.UI;

namespace WelbeVel.Hub
{
    public class ShipHealthUI : MonoBehaviour 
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
        protected int repairCost;

        protected virtual void Awake()
        {
            // The bar shows the exponential total, while CheckHealth tests damage with the plain
            // GetTotal value.
            shipHealthBar.fillAmount = PlayerData.GetHealthSaveData().GetTotalExponantial();
            repairShipButton.onClick.AddListener(RepairClicked);
        }

        protected virtual void OnEnable()
        {
            Account.Instance.CurrentShipId.OnChanged += CheckHealth;
            PlayerData.OnHealthChanged += CheckHealth;

            CheckHealth();
        }

        protected virtual void OnDisable()
        {
            Account.Instance.CurrentShipId.OnChanged -= CheckHealth;
            PlayerData.OnHealthChanged -= CheckHealth;
        }

        protected virtual void CheckHealth()
        {
            float health = PlayerData.GetHealthSaveData().GetTotal();

            shipHealthBar.fillAmount = PlayerData.GetHealthSaveData().GetTotalExponantial();

            // Below 1 the ship counts as damaged. At 1 or above, the else branch disables the
            // button and fades the panel to half opacity.
            if (health < 1.0f)
            {
                switch (PayWith)
                {
                    case PayWith.Money:
                        float shipPower = Account.Instance.CalcUpgrade(UpgradeSlotType.Hull);
                        float maxHull = Database.Instance.GlobalStats.GetShipStats(UpgradeSlotType.Hull).Value;

                        // Hull power divided by the larger of max hull and power, so rank reaches
                        // 1 once power meets the max and is smaller below it.
                        float rank = shipPower / Mathf.Max(maxHull, shipPower);

                        float repairNeeded = 1.0f + -health;
                        // The base cost is 20% of the current hard currency, kept between 10 and
                        // rank*1500. For example, 2000 currency with rank 0.5 gives 400, within
                        // 10..750.
                        float cost = Mathf.Clamp(Account.Instance.HardCurrencyProperty.Property * 0.2f, 10, rank * 1500);

                        // Scales the base cost by the missing health and rounds up. Continuing the
                        // example, health 0.6 gives 0.4*400 = 160, then clamped to 10..2500.
                        repairCost = Mathf.Clamp(Mathf.CeilToInt(repairNeeded * cost), 10, 2500);

                        shipRepairCostText.text = repairCost.ToString();

                        // Logged on every CheckHealth pass while damaged, not on purchase.
                        AnalyticsManager.CreateEvent(AnalyticsEventType.RepairShip, "Ship_Repair_Gold", repairCost);

                        // The button only needs a positive balance, not the full cost;
                        // PurchaseItem decides whether the charge succeeds.
                        repairShipButton.Interactable = Account.Instance.HardCurrencyProperty.Property > 0;
                        break;
                    case PayWith.Gems:
                        // A gem repair always shows and charges exactly one gem.
                        shipRepairCostText.text = "1";
                        AnalyticsManager.CreateEvent("Ship_Repair_Gem_1", "");
                        repairShipButton.Interactable = true;
                        break;
                    case PayWith.Ad:
                        shipRepairCostText.text = I2.Loc.ScriptLocalization.Get("TreasureChest/WatchAd");
                        repairShipButton.Interactable = true;
                        break;
                }

                canvasGroup.alpha = 1;
            }
            else
            {
                repairShipButton.Interactable = false;
                canvasGroup.alpha = 0.5f;

                switch (PayWith)
                {
                    case PayWith.Money:
                    case PayWith.Gems:
                        shipRepairCostText.text = "0";
                        break;
                    case PayWith.Ad:
                        shipRepairCostText.text = I2.Loc.ScriptLocalization.Get("TreasureChest/WatchAd");
                        break;
                }
            }
        }

        protected virtual void RepairClicked()
        {
            switch (PayWith)
            {
                case PayWith.Money:
                    RepairWithMoney();
                    break;
                case PayWith.Gems:
                    RepairWithGems();
                    break;
                case PayWith.Ad:
                    AnalyticsManager.CreateEvent("VideoRewards", "Watch Repair Ship in " + AnalyticsFacilitator.IAPLocation);
                    // The repair happens only when the video handler calls RepairWithAd back.
                    WelbeVel.Ads.VideoAdHandler.ShowRewardVideo(RepairWithAd);
                    break;
                default:
                    Debug.LogError("Enum choice not supported.");
                    break;
            }
        }

        protected virtual void RepairWithMoney()
        {
            // The repair and label reset happen only when PurchaseItem reports success.
            if(Account.Instance.HardCurrencyProperty.PurchaseItem(repairCost, GoldLocation.position, "ShipRepair"))
            {
                RepairShip();
                shipRepairCostText.text = "0";
            }
        }

        protected virtual void RepairWithGems()
        {
            if (Account.Instance.IapCurrencyProperty.PurchaseItem(1, GoldLocation.position, "ShipRepair"))
            {
                RepairShip();
                shipRepairCostText.text = "0";
            }
        }

        protected virtual void RepairWithAd()
        {
            RepairShip();
            shipRepairCostText.text = string.Empty;
        }

        protected virtual void RepairShip()
        {
            PlayerData.ResetHealth();

            // SetUpdate(true) runs the refill tween on unscaled time, so it still animates while
            // Time.timeScale is 0.
            shipHealthBar.DOFillAmount(1.0f, 1.2f).SetEase(Ease.OutBounce).SetUpdate(true);

            repairShipButton.Interactable = false;
            canvasGroup.alpha = 0.5f;
        }
    }
}

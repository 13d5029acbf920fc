/*
 * Shows the saved ship health as a bar and offers a paid repair while health is below 1. The cost
 * comes from the hull upgrade value and is recomputed on Awake and whenever the current ship
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

using WelbeVel;
using WelbeVel.UI;

public class ShipHealthUI : MonoBehaviour
{
    [SerializeField]
    private Image shipHealthBar;
    [SerializeField]
    private UIButton repairShipButton;
    [SerializeField]
    private Text shipRepairCostText;

    private int repairCost;

    private void Awake()
    {
        shipHealthBar.fillAmount = PlayerData.GetHealthSaveData().Health;

        repairShipButton.onClick.AddListener(RepairClicked);

        CheckHealth();
    }

    private void OnEnable()
    {
        // Switching ships reloads health and recomputes the repair cost.
        Account.Instance.CurrentShipId.OnChanged += CheckHealth;
    }

    private void OnDisable()
    {
        Account.Instance.CurrentShipId.OnChanged -= CheckHealth;
    }

    private void CheckHealth()
    {
        float health = PlayerData.GetHealthSaveData().Health;
        shipHealthBar.fillAmount = health;

        if (health < 1f)
        {
            repairShipButton.gameObject.SetActive(true);

            float repairValue = RewardManager.CalcUpgrade(UpgradeSlotType.Hull, Account.Instance.CurrentPlayerShipData,
                                       ShipStats.LoadStats((PlayerShipData)Account.Instance.CurrentPlayerShipData));

            // Cost scales with missing health: health 0.75 with a repair value of 250 gives 0.25 ×
            // 250 × 0.1 = 6.25, which rounds up to 7.
            repairCost = Mathf.CeilToInt((1f - health) * repairValue * .1f);
            shipRepairCostText.text = repairCost.ToString();

            repairShipButton.gameObject.SetActive(true);
        }
        else
        {
            repairShipButton.gameObject.SetActive(false);
            return;
        }
    }

    private void RepairClicked()
    {
        // Uses the cost from the last CheckHealth call. If the purchase fails, nothing changes and
        // the button stays visible.
        if (Account.Instance.PurchaseItem(repairCost, CurrencyType.HardCurrency))
        {
            PlayerData.SetHealth(1f);

            shipHealthBar.fillAmount = 1f;
            repairShipButton.gameObject.SetActive(false);
        }
    }
}

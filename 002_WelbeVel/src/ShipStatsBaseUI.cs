using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a garage ship's upgrade levels as one bar per slot, and the level being previewed.
/// Subclasses pick the ship and refresh on account changes.
/// </summary>
public class ShipStatsBaseUI : MonoBehaviour
{
    [System.Serializable]
    public class StatBar
    {
        public UpgradeSlotType SlotType;
        public Image Fill;
    }

    [Header("Ship Stats")]
    public StatBar[] StatBars = new StatBar[0];

    public GameObject UpgradeLevelHolder;
    public Text UpgradeLevelText;

    protected virtual void Awake()
    {
        SetUpgradeLevel(0);
    }

    protected virtual void OnEnable()
    {
        Account.Instance.OnChanged += OnAccountChanged;
    }

    protected virtual void OnDisable()
    {
        Account.Instance.OnChanged -= OnAccountChanged;
    }

    protected virtual void OnAccountChanged()
    {
    }

    /// <summary>
    /// Fills each bar with the ship's level for that slot. A null ship or one without stats
    /// leaves the bars as they are.
    /// </summary>
    public virtual void UpdateSlider(GaragePlayer ship)
    {
        if (ship == null || ship.ShipSaveStats == null)
            return;

        foreach (var bar in StatBars)
        {
            if (bar == null || bar.Fill == null) continue;
#pragma warning disable 0618
            bar.Fill.fillAmount = Mathf.Clamp01(ship.ShipSaveStats.GetUpgrade(bar.SlotType).Level01);
#pragma warning restore 0618
        }
    }

    /// <summary>
    /// The level shown for the upgrade being previewed; 0 hides it.
    /// </summary>
    public virtual void SetUpgradeLevel(int level)
    {
        if (UpgradeLevelHolder != null)
            UpgradeLevelHolder.SetActive(level > 0);
        if (UpgradeLevelText != null)
            UpgradeLevelText.text = level > 0 ? level.ToString() : string.Empty;
    }
}

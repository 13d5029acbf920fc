/*
 * Drives one upgrade row in the garage for a single SlotType on the ship GarageMenu currently
 * shows. Each refresh re-binds to GarageMenu.CurrentItem, reads the saved level for the slot,
 * redraws the level bars and texts, and sets the button to a price or the full label. When this
 * row's ToggleGroupIndex is selected, it previews the next level through ShipStatsUI and
 * CreateNewSet(level + 1, true). When the row is deselected or disabled, it undoes that preview
 * with CreateNewSet(level, false) and SetUpgradeLevel(0). Buying spends hard currency, raises the
 * level, saves, and refreshes. Refreshes come from GarageMenu item changes, toggle selection, the
 * current player's stat changes, and language changes.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;
using WelbeVel.Garage;

public class UpgradeItemUI : MonoBehaviour
{
    [Header("Upgrade UI")]
    public Image[] UpgradeBarImages;
    public Text[] UpgradeText;
    public Color LockedColor;
    public Color UnlockedColor;

    [Header("Button")]
    public UIButton UpradeButton;
    public GameObject GoldIcon;
    public GameObject MoneyIcon;

    [Header("Settings")]
    public UpgradeSlotType SlotType;
    public GarageMenu GarageMenu;

    [Header("ToggleGroup Settings")]
    public UIToggleGroup UIToggleGroup;
    public int ToggleGroupIndex;

    /// <summary>
    /// True while this row has pushed a next-level preview, so a deselect or OnDisable undoes it
    /// once and then clears the flag.
    /// </summary>
    protected bool _wasSelected;

    [Space]
    public ShipStatsUI ShipStatsUI;

    protected UpgradeSlotInfo _shipStats;
    protected PlayerShipData _playerShipData;
    protected WelbeVel.Hub.ShipyardStats _shipyardStats;
    protected GlobalStats _globalStats;
    protected GaragePlayer _garagePlayer;
    /// <summary>
    /// False when the slot's Min equals its Max; the button then shows the full label and OnClick
    /// buys nothing.
    /// </summary>
    bool canUpgrade = true;

    protected void Awake()
    {
        if (UpradeButton != null)
        {
            UpradeButton.onClick.AddListener(OnClick);
        }
        _globalStats = WelbeVel.Singleton<Database>.Instance.GlobalStats;
    }

    protected void Start()
    {
        if (GarageMenu != null)
        {
            OnItemChanged();
        }
    }

    protected void OnEnable()
    {
        if (GarageMenu != null)
        {
            GarageMenu.OnItemChanged += OnItemChanged;

            if (GarageMenu.ShipyardData != null)
            {
                // Shipyard stats are fetched only on enable; while they are null, GetUpgradePrice
                // returns 0.
                _shipyardStats = GarageMenu.ShipyardData.GetUpgrade(SlotType);
            }
        }

        if (UIToggleGroup != null)
        {
            UIToggleGroup.OnSelected += OnItemChanged;
        }

        // Runs even without a GarageMenu, since OnItemChanged itself returns early when there is
        // no menu or current item.
        OnItemChanged();
        EventManager.OnLanguageChanged += SetButtonInfomation;
    }

    protected void OnDisable()
    {
        if (_garagePlayer != null)
        {
            _garagePlayer.OnShipStatsChanged -= OnItemChanged;
        }

        if (GarageMenu != null)
        {
            GarageMenu.OnItemChanged -= OnItemChanged;
        }

        if (UIToggleGroup != null)
        {
            UIToggleGroup.OnSelected -= OnItemChanged;
        }

        // If this row was still previewing when disabled, the ship's set is rebuilt at the saved
        // level and the stats preview is cleared.
        if (_wasSelected && _shipStats != null)
        {
            GarageMenu.CurrentItem.CreateNewSet(SlotType, _shipStats.Level, false);
            ShipStatsUI.SetUpgradeLevel(0);
            _wasSelected = false;
        }
        EventManager.OnLanguageChanged -= SetButtonInfomation;
    }

    protected void OnDestroy()
    {
        if (GarageMenu != null)
        {
            GarageMenu.OnItemChanged -= OnItemChanged;
        }
    }

    /// <summary>
    /// Matches the index-carrying OnSelected signature of the toggle group; the index is ignored
    /// and the row recomputes from SelectedIndex.
    /// </summary>
    protected void OnItemChanged(int index)
    {
        OnItemChanged();
    }

    protected void OnItemChanged()
    {
        if (GarageMenu == null || GarageMenu.CurrentItem == null)
        {
            return;
        }

        // Moves the stats-changed subscription from the previous ship to the current one, so only
        // the displayed ship triggers refreshes.
        if (_garagePlayer != null)
        {
            _garagePlayer.OnShipStatsChanged -= OnItemChanged;
        }
        _garagePlayer = GarageMenu.CurrentItem;
        _garagePlayer.OnShipStatsChanged += OnItemChanged;

        _shipStats = GarageMenu.CurrentItem.ShipSaveStats.GetUpgrade(SlotType);
        _playerShipData = GarageMenu.CurrentItem.PlayerShipData;

        ShipUpgrade slotInfo = _playerShipData.GetShipStats(SlotType);
        canUpgrade = slotInfo.Min != slotInfo.Max;
        SetUILevel(_shipStats.Level, UIToggleGroup.SelectedIndex == ToggleGroupIndex);
        SetButtonInfomation();

        if (UIToggleGroup.SelectedIndex == ToggleGroupIndex)
        {
            Debug.Log("Set upgrade level for " + SlotType + " to level: " + _shipStats.Level);
            // Previews one level above the saved one, e.g. a saved level of 2 shows stats for
            // level 3.
            ShipStatsUI.SetUpgradeLevel(_shipStats.Level + 1);
            GarageMenu.CurrentItem.CreateNewSet(SlotType, _shipStats.Level + 1, true);
            _wasSelected = true;
        }
        else if (_wasSelected)
        {
            Debug.Log("Was selected is true and setting empty data for " + SlotType);
            GarageMenu.CurrentItem.CreateNewSet(SlotType, _shipStats.Level, false);
            ShipStatsUI.SetUpgradeLevel(0);
            _wasSelected = false;
        }
    }

    protected void OnClick()
    {
        if (canUpgrade)
            if (Account.Instance.HardCurrencyProperty.PurchaseItem(GetUpgradePrice(), transform.position, SlotType.ToString(), false))
            {
                // The level is raised only when PurchaseItem reports success. The following
                // OnItemChanged then redraws the bars and moves the preview to the new next level.
                _shipStats.Level++;
                GarageMenu.CurrentItem.Save();

                if (ShipStatsUI != null && GarageMenu.CurrentItem != null)
                {
                    ShipStatsUI.UpdateSlider(GarageMenu.CurrentItem);
                }

                OnItemChanged();
                WelbeVel.Analytics.AnalyticsManager.CreateEvent("Shipyard", "Upgrade " + SlotType + " on " + _playerShipData.UIFriendlyName);
            }
    }

    protected int GetUpgradePrice()
    {

        if (_shipyardStats == null)
        {
            return 0;
        }

        // The price is the product of the global combined cost, the ship's upgrade cost, the
        // global value for the current level, the shipyard price and 3, rounded. For example, 1 ×
        // 2 × 1.5 × 10 × 3 gives 90.
        return Mathf.RoundToInt(_globalStats.CombinedPurchaseCost * _playerShipData.UpgradeCost * _globalStats.GetGlobalUpgradeValues(_shipStats.Level) * _shipyardStats.Price * 3);
    }

    protected void SetButtonInfomation()
    {
        // Level 4 is treated as full here, the same as a slot whose Min equals its Max.
        if (!canUpgrade || _shipStats.Level == 4)
        {
            if (UpradeButton != null)
            {
                UpradeButton.Text.text = I2.Loc.ScriptLocalization.Get("Upgrade Menu/Full Label");
            }
            if (GoldIcon != null)
            {
                GoldIcon.SetActive(false);
            }

            if (MoneyIcon != null)
            {
                MoneyIcon.SetActive(false);
            }
        }
        else
        {
            if (UpradeButton != null)
            {
                UpradeButton.Text.text = GetUpgradePrice().ToString();
            }
            if (MoneyIcon != null)
            {
                MoneyIcon.SetActive(true);
            }
            if (GoldIcon != null)
            {
                GoldIcon.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Active means this row is selected. With level 2 and five bars, the active state shows bars
    /// 0–2, and bar 2 takes LockedColor to mark the previewed level. The inactive state shows bars
    /// 0–1 only. Only the text at index level is shown, and only when the row is active. The button
    /// is interactable unless level equals the bar count.
    /// </summary>
    public void SetUILevel(int level, bool active)
    {
        for (int i = 0; i < UpgradeBarImages.Length; i++)
        {
            if (active)
            {
                UpgradeBarImages[i].gameObject.SetActive(i <= level);
                UpgradeBarImages[i].color = i == level ? LockedColor : UnlockedColor;
            }
            else
            {
                UpgradeBarImages[i].gameObject.SetActive(i < level);
                UpgradeBarImages[i].color = UnlockedColor;
            }
        }

        for (int i = 0; i < UpgradeText.Length; i++)
        {
            // Null entries are skipped for texts only; every bar image must be assigned.
            if (UpgradeText[i] == null)
            {
                continue;
            }

            if (active)
            {
                UpgradeText[i].gameObject.SetActive(i == level);
            }
            else
            {
                UpgradeText[i].gameObject.SetActive(false);
            }
        }

        if (UpradeButton != null)
        {
            UpradeButton.Interactable = level != UpgradeBarImages.Length;
        }
    }
}

/*
 * Drives the garage header panel. It shows the current commander's avatar, name and description, a
 * stat bonus averaged over sail, gun and commander, the ship name, the account level and an
 * experience fill bar. It also slides the panel open or closed with a DOTween animation. Account
 * property changes and language changes trigger refreshes. Start copies the level text and image
 * into static fields, so UpdateLevel and UpdateExp can be called without an instance. Opening
 * registers CloseHeader with EscapeHandler at priority 6 and closing unregisters it, so Escape
 * closes the panel only while it is open.
 */
using UnityEngine.UI;
using UnityEngine;
using WelbeVel;
using DG.Tweening;
using WelbeVel.Garage;
using WelbeVel.Analytics;

public class HeaderUI : MonoBehaviour {

    [Header("Stats")]
    public Text TotalLevelText;
    /// <summary>
    /// Set from TotalLevelText in Start, and the static methods write through it. With several
    /// HeaderUI instances, the one started last receives the updates.
    /// </summary>
    static Text staticLevelText;
    public Image TotalLevelImage;
    static Image staticlevelImage;
    public Text ShipName;
    public Text StatBonusText;

    [Header("Commander")]
    public Text Description;
    public Text CommanderName;
    public Image CommanderImage;

    protected GaragePlayer _CurrentPlayer;
    protected GarageMenu _garageMenu;

    [Header("Tween")]
    public RectTransform HeaderTween;
    public GameObject HeaderContent;
    public GameObject ClosePanel;
    public Ease Ease;
    public float Duration = 0.5f;
    public Vector3 OpenLocation;
    [Space]
    public Transform Arrow;
    protected Vector3 CloseLocation;
    protected Tween tween;
    protected bool headerOpen;
    protected bool hasLoggedAnalytics = false;

    protected virtual void Awake()
    {
        EventManager.OnLanguageChanged += OnLanguageChanged;
        if(HeaderContent != null)
        {
            HeaderContent.SetActive(false);
        }
    }

    protected virtual void OnDestroy()
    {
        EventManager.OnLanguageChanged -= OnLanguageChanged;
    }

    protected virtual void Start()
    {
        // The panel's position when Start runs becomes the closed position that CloseHeader tweens
        // back to.
        CloseLocation = HeaderTween.anchoredPosition3D;
        _garageMenu = ItemSelect<GaragePlayer>.GetInstance("Shop") as GarageMenu;
        staticlevelImage = TotalLevelImage;
        staticLevelText = TotalLevelText;
        OnAccountChanged();
        UpdateExp();
    }

    protected void OnEnable()
    {
        Account.Instance.CurrentShipId.OnChanged += OnAccountChanged;
        Account.Instance.CurrentCommandorIndex.OnChanged += OnAccountChanged;
        Account.Instance.CurrentSailUpgradeId.OnChanged += OnAccountChanged;
        Account.Instance.CurrentGunUpgradeId.OnChanged += OnAccountChanged;
        OnAccountChanged();
        ClosePanel.SetActive(false);
        // Reads from PlayerPrefs whether the first-toggle analytics event was already sent, so the
        // event fires once across sessions rather than once per enable.
        hasLoggedAnalytics = PlayerPrefs.GetInt("HasLoggedHeaderToggle", 0) == 1;
    }
    protected void OnDisable()
    {
        Account.Instance.CurrentShipId.OnChanged -= OnAccountChanged;
        Account.Instance.CurrentCommandorIndex.OnChanged -= OnAccountChanged;
        Account.Instance.CurrentSailUpgradeId.OnChanged -= OnAccountChanged;
        Account.Instance.CurrentGunUpgradeId.OnChanged -= OnAccountChanged;

        if (_CurrentPlayer != null)
        {
            _CurrentPlayer.OnShipStatsChanged -= UpdateShipStats;
        }
    }
    protected virtual void OnAccountChanged()
    {
        SetCommanderStats();
        if(_CurrentPlayer != null)
        {
            _CurrentPlayer.OnShipStatsChanged -= UpdateShipStats;
        }

        // The level shown is Account.Instance.Level plus one, so a stored level of 0 displays as
        // LVL 1.
        UpdateLevel(Account.Instance.Level + 1);
        UpdateShipStats();
    }

    protected virtual void OnLanguageChanged()
    {
        SetCommanderStats();
        UpdateShipStats();
    }

    protected int CalcBonusPercentage()
    {
        float total = 0;
        StatsModifiere sail = Database.Instance.GetSailUpgrade(Account.Instance.CurrentSailUpgradeId.Property);
        if (sail != null)
            total += sail.GetAverageBoosts();

        StatsModifiere gun = Database.Instance.GetGunUpgrade(Account.Instance.CurrentGunUpgradeId.Property);
        if (gun != null)
            total += gun.GetAverageBoosts();

        CommanderDataObject commando = Account.Instance.CurrentCommander;
        if (commando != null)
            total += commando.GetAverageBoosts();

        // Sums the average boosts of the sail upgrade, gun upgrade and commander, counting any
        // missing one as 0, and always divides by 3. For example, averages 0.3 and 0.6 with no
        // commander give 0.9 / 3 * 100 = 30.
        return Mathf.RoundToInt(total / 3 * 100);
    }
    protected void SetCommanderStats()
    {
        CommanderDataObject commando = Account.Instance.CurrentCommander;

        if (commando != null)
        {
            if (CommanderImage != null)
            {
                CommanderImage.sprite = commando.Avatar;
                CommanderImage.color = Color.white;
            }
            if (Description != null)
            {
                Description.text = commando.Description;
            }
            if(CommanderName != null)
            {
                CommanderName.text = commando.Name;
            }
        }
        else
        {
            if (CommanderImage != null)
            {
                CommanderImage.sprite = null;
                CommanderImage.color = new Color(0, 0, 0, 0);
            }
            if(Description != null)
            {
                Description.text = I2.Loc.ScriptLocalization.Get("Header/No First Mate");
            }
            if(CommanderName != null)
            {
                CommanderName.text = string.Empty;
            }
        }

        //Stat Bonus
        if (StatBonusText != null)
            StatBonusText.text = CalcBonusPercentage().ToString() + "%";
    }

    protected void UpdateShipStats()
    {
        ShipStats stats = Account.Instance.CurrentShipSaveData;
        PlayerShipData statsData = Account.Instance.CurrentPlayerShipData;

        if (ShipName != null && statsData != null)
        {
            ShipName.text = statsData.UIFriendlyName;
        }
    }

    public static void UpdateLevel(int level)
    {
        if(staticLevelText != null)
        {
            staticLevelText.text = "LVL " + level;
        }
    }

    public static void UpdateExp()
    {
        if (staticlevelImage != null)
        {
            // Tweens the fill over 0.6 s to the amount RewardManager derives from level and
            // experience. SetUpdate(true) lets the tween run regardless of Time.timeScale.
            staticlevelImage.DOFillAmount(RewardManager.GetExperienceFillAmount(Account.Instance.Level, Account.Instance.Experience), 0.6f).SetUpdate(true);
        }
    }

    public void ToggleHeader()
    {
        if (headerOpen)
        {
            CloseHeader();
        }
        else
        {
            OpenHeader();
        }
        // This check runs after the toggle, so only an opening toggle can log the first-time
        // event.
        if (headerOpen && !hasLoggedAnalytics)
        {
            PlayerPrefs.SetInt("HasLoggedHeaderToggle", 1);
            hasLoggedAnalytics = true;

            AnalyticsManager.CreateEvent("Header", "First time toggle");
        }
    }

    public void OpenHeader()
    {
        if (headerOpen)
        {
            return;
        }
        // Killing the running tween stops a half-finished close from continuing. Its OnComplete,
        // which would hide HeaderContent, does not fire because of the kill.
        if (tween != null)
        {
            tween.Kill();
        }

        if (HeaderContent != null)
        {
            HeaderContent.SetActive(true);
        }

        tween = HeaderTween.DOAnchorPos3D(OpenLocation, Duration).SetEase(Ease).SetUpdate(true);
        ClosePanel.SetActive(true);
        headerOpen = true;
        
        if(Arrow != null)
        {
            Arrow.transform.eulerAngles = new Vector3(0, 0, 180);
        }
        EscapeHandler.Instance.Register(6, CloseHeader);
    }

    public void CloseHeader()
    {
        if (!headerOpen)
        {
            return;
        }
        if (tween != null)
        {
            tween.Kill();
        }
        // HeaderContent is hidden only after the slide finishes, so it stays visible during the
        // closing animation.
        tween = HeaderTween.DOAnchorPos3D(CloseLocation, Duration).SetEase(Ease).SetUpdate(true).OnComplete(() =>
        {
            if (HeaderContent != null)
            {
                HeaderContent.SetActive(false);
            }
        });
        ClosePanel.SetActive(false);
        headerOpen = false;
        if (Arrow != null)
        {
            Arrow.transform.eulerAngles = new Vector3(0, 0, 0);
        }

        // Uses the same priority 6 as OpenHeader, so when Escape invokes CloseHeader, CloseHeader
        // removes its own registration.
        EscapeHandler.Instance.UnRegister(6);
    }
}

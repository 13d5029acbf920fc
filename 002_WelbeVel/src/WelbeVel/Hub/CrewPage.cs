/*
 * Lets the player choose a target crew size for the account's current ship on a slider and buy the
 * difference with hard currency. Account changes, menu-data changes and slider moves all lead into
 * CrewAmmountChanged, which clamps the slider, works out the recruit count and price, and
 * refreshes the labels, the reload bonus and the button. UpdateMenu caches the maximum crew that
 * CrewAmmountChanged divides by, so it must run before any slider or purchase handling. A
 * successful purchase adds the recruits to save data and runs the same refresh again.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.Hub
{
    public class CrewPage : MonoBehaviour, IMenuData
    {
        protected MenuBaseData _menuData;

        [Header("CrewPage")]
        public Text ReloadBonusText;

        public Text CrewAmmountText;
        public Slider CrewAmmountSlider;
        public Image CurrentFill;

        [Header("Button")]
        public UI.UIButton RecruitButton;

        public Text RecruitAmmountText;
        protected int _recruitToAdd;
        protected int _recruitPrice;

        protected GaragePlayer _garagePlayer;
        protected float _maxCrew;

        public MenuBaseData MenuData
        {
            get => _menuData;
            set => SetMenuData(value);
        }

        protected virtual void Awake()
        {
            if (RecruitButton != null)
                RecruitButton.onClick.AddListener(OnClickRecruitButton);
            if (RecruitButton != null)
                CrewAmmountSlider.onValueChanged.AddListener(CrewAmmountChanged);
            // The static language event is held from Awake to OnDestroy, so the label stays
            // current even while the page is disabled, unlike the account and menu subscriptions
            // that follow the enable state.
            EventManager.OnLanguageChanged += OnLanguageChanged;
        }

        private void OnDestroy()
        {
            EventManager.OnLanguageChanged -= OnLanguageChanged;
        }

        protected void OnEnable()
        {
            Account.Instance.OnChanged += UpdateMenu;

            // Menu data may not be set yet on the first enable; SetMenuData then subscribes and
            // refreshes instead.
            if (MenuData != null)
            {
                MenuData.OnDataChange += UpdateMenu;
                UpdateMenu();
            }
        }

        protected void OnDisable()
        {
            Account.Instance.OnChanged -= UpdateMenu;

            if (MenuData != null)
                MenuData.OnDataChange -= UpdateMenu;
        }

        /// <summary>
        /// Moves the data-change subscription from the old menu data to the new one only when they
        /// differ, so setting the same object twice adds no second handler; the page refreshes
        /// either way.
        /// </summary>
        protected virtual void SetMenuData(MenuBaseData menuData)
        {
            if (_menuData != menuData)
            {
                if (_menuData != null)
                    _menuData.OnDataChange -= UpdateMenu;
                menuData.OnDataChange += UpdateMenu;
            }

            _menuData = menuData;

            UpdateMenu();
        }

        protected void UpdateMenu()
        {
            _maxCrew = Account.Instance.CurrentPlayerShipData.CrewCapacity;

            // The slider works in fractions of capacity: with 5 crew out of 20 the value is 0.25.
            var amount = Account.Instance.CurrentShipSaveData.CurrentCrew / _maxCrew;

            CrewAmmountSlider.value = amount;
            CrewAmmountChanged(amount);
        }

        /// <summary>
        /// Clamps the slider so it cannot go below the crew already aboard, and the fill image
        /// marks that minimum. Example with capacity 20 and 5 crew: moving to 0.5 gives 10 crew, 5
        /// recruits, the label "10 / 20", and a price from RewardManager for 5 recruits at the page
        /// level.
        /// </summary>
        protected virtual void CrewAmmountChanged(float value)
        {
            var minValue = Account.Instance.CurrentShipSaveData.CurrentCrew / _maxCrew;
            CrewAmmountSlider.value = Mathf.Clamp(value, minValue, 1);
            CurrentFill.fillAmount = minValue;
            
            var dotName = Mathf.RoundToInt(CrewAmmountSlider.value * _maxCrew);
            _recruitToAdd = Mathf.RoundToInt(dotName - Account.Instance.CurrentShipSaveData.CurrentCrew);
            if (CrewAmmountText != null)
                CrewAmmountText.text = dotName + " / " + _maxCrew;
            if (RecruitAmmountText != null)
                RecruitAmmountText.text = ScriptLocalization.Get("Hub/RECRUIT") + " + " + _recruitToAdd;

            _recruitPrice = RewardManager.GetCrewPrice(_recruitToAdd, MenuData.GetLevel01());

            // The bonus follows the chosen fraction, not the current crew. It is scaled by the
            // maximum bonus, rounded, and printed with a smaller percent sign through a rich-text
            // size tag.
            var crewReloadBonus = RewardManager.GetCrewBonus(CrewAmmountSlider.value);
            if (ReloadBonusText != null)
                ReloadBonusText.text = Mathf.RoundToInt(crewReloadBonus * RewardManager.MaxCrewReloadBonus) + "<size="
                    + 25 + ">%</size>";

            if (RecruitButton != null)
            {
                // A zero price, such as when no recruits are selected, disables the button.
                RecruitButton.Interactable = _recruitPrice != 0;
                if (RecruitButton.Text != null) 
                    RecruitButton.Text.text = _recruitPrice.ToString();
            }
        }

        /// <summary>
        /// Only the recruit label holds localized text, so only that label is rebuilt on a language
        /// change.
        /// </summary>
        private void OnLanguageChanged()
        {
            if (RecruitAmmountText != null)
                RecruitAmmountText.text = ScriptLocalization.Get("Hub/RECRUIT") + " + " + _recruitToAdd;
        }

        protected virtual void OnClickRecruitButton()
        {
            // The recruit count is copied before the purchase. The _garagePlayer branch decides
            // whether the account's current ship save or the garage player's stats receive it.
            var recruits = _recruitToAdd;
            var account = Account.Instance;

            if(_garagePlayer == null)
            {
                if (account.HardCurrencyProperty.PurchaseItem(_recruitPrice, RecruitButton.transform.position, "Crew"))
                {
                    account.CurrentShipSaveData.CurrentCrew += recruits;
                    // Saves under the ship data's name, then refreshes the slider from the new
                    // crew count so its minimum moves up.
                    ShipStats.SaveStats(account._PlayerShipData.name, account.CurrentShipSaveData);
                    CrewAmmountChanged(account.CurrentShipSaveData.CurrentCrew / _maxCrew);
                    HubEvents.CrewUpdated();
                }
            }
            else
            {
                if(account.HardCurrencyProperty.PurchaseItem(_recruitPrice, RecruitButton.transform.position, "Crew"))
                {
                    _garagePlayer.ShipSaveStats.CurrentCrew += recruits;
                    _garagePlayer.Save();
                    CrewAmmountChanged(_garagePlayer.ShipSaveStats.CurrentCrew / _maxCrew);
                    Analytics.AnalyticsManager.CreateEvent("Tavern", "Bought Crew");
                }
            }
        }
    }
}

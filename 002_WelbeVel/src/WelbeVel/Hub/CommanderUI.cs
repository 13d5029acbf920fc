/*
 * Fills one commander card from Database.Instance.Commanders and the account, and shows one of
 * three action buttons: buy with hard currency, select, or a tier-required button. SetCommanderUI
 * binds the card to an index and a MenuBaseData, and UpdateUI reruns when the selected commander
 * changes, the data raises OnDataChange, or the card is enabled. A language change only relabels
 * the tier text and perks. Buying or selecting writes Account.Instance.CurrentCommandorIndex, the
 * property every enabled card listens to for its Selected marker. Until SetCommanderUI runs,
 * UpdateUI returns early because no commander is set.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.UI;

namespace WelbeVel.Hub
{
    public class CommanderUI : MonoBehaviour
    {
        protected enum ActiveType
        {
            None,
            Buy,
            Select,
            LevelRequired,
        }

        public Text Name;
        public Image Avatar;
        public Text[] Perks;

        public Text Rank;

        public Image Selected;

        [Header("Buttons")]
        public UIButton HardCurrencyButton;
        public UIButton SelectButton;
        public UIButton LevelRequiredButton;
        public Boost[] boost;

        protected CommanderDataObject _commanderDataObject;
        /// <summary>
        /// Index into Database.Instance.Commanders, compared with the account's selected index to
        /// show the Selected marker.
        /// </summary>
        protected int _commanderIndex;

        protected MenuBaseData _menuData;

        protected virtual void Awake()
        {
            if (HardCurrencyButton != null)
            {
                HardCurrencyButton.onClick.AddListener(PurchaseCommander);
            }
            if (SelectButton != null)
            {
                SelectButton.onClick.AddListener(OnSelect);
            }
            // All buttons start hidden until UpdateUI picks one.
            ButtonActive(ActiveType.None);
            // Subscribed in Awake and removed in OnDestroy, so disabled cards still follow
            // language changes.
            EventManager.OnLanguageChanged += OnLanguageChanged;
        }

        void OnDestroy()
        {
            EventManager.OnLanguageChanged -= OnLanguageChanged;
        }

        void OnLanguageChanged()
        {
            // The shown tier is one more than ShopLvlRequired; e.g. ShopLvlRequired 2 shows "Tier
            // 3".
            if (LevelRequiredButton.Text != null)
                LevelRequiredButton.Text.text = I2.Loc.ScriptLocalization.Get("General/Tier") + " " + (_commanderDataObject.ShopLvlRequired + 1);
            SetItemDescription(boost);
        }

        protected void OnEnable()
        {
            Account.Instance.CurrentCommandorIndex.OnChanged += OnChanged;
            if (_menuData != null)
            {
                // Removing before adding keeps a single subscription when SetCommanderUI already
                // subscribed this same data.
                _menuData.OnDataChange -= OnChanged;
                _menuData.OnDataChange += OnChanged;
            }
            // Refreshes at once so a card that was hidden shows current state.
            OnChanged();
        }

        protected void OnDisable()
        {
            Account.Instance.CurrentCommandorIndex.OnChanged -= OnChanged;
            if (_menuData != null)
                _menuData.OnDataChange -= OnChanged;
        }

        public virtual void SetCommanderUI(int index, MenuBaseData menuData)
        {
            if (menuData == null)
            {
                return;
            }
            // Moves the OnDataChange subscription to the new data, so a card rebound to another
            // data source stops reacting to the old one.
            if (_menuData == null)
            {
                _menuData = menuData;
                _menuData.OnDataChange += OnChanged;
            }
            else if (_menuData != menuData)
            {
                if (_menuData != null)
                    _menuData.OnDataChange -= OnChanged;
                _menuData = menuData;
                _menuData.OnDataChange += OnChanged;
            }

            _commanderDataObject = Database.Instance.Commanders[index];
            _commanderIndex = index;

            UpdateUI(index, menuData);
        }

        protected void SetItemDescription(Boost[] _boost)
        {
            if (Perks == null || _boost == null)
            {
                return;
            }

            // Kept so a language change can rebuild the perk text.
            boost = _boost;
            string currentString = string.Empty;
            int line = 0;
            int variation = 0;
            // Nonzero boosts are written three per Perks text; e.g. five nonzero boosts put three
            // lines in Perks[0] and two in Perks[1]. Once the last Perks entry is reached, each
            // further group of three overwrites it.
            foreach (Boost boost in _boost)
            {
                if (boost.Value == 0f)
                {
                    continue;
                }
                if (line > 2)
                {
                    line = 0;
                    variation = Mathf.Min(variation + 1, Perks.Length - 1);
                    currentString = string.Empty;
                }

                // Each value is scaled by GlobalStats.SailsUpgradeStrength and rounded; e.g. 0.5
                // with strength 20 shows ": + 10".
                currentString += I2.Loc.ScriptLocalization.Get("Header/" + boost.Type.ToString()) + ": + " + Mathf.RoundToInt(boost.Value * Database.Instance.GlobalStats.SailsUpgradeStrength) + '\n';
                Perks[variation].text = currentString;
                line++;
            }
        }

        protected void UpdateUI(int index, MenuBaseData menuData)
        {
            if (_commanderDataObject == null)
            {
                return;
            }

            if (Name != null)
            {
                Name.text = _commanderDataObject.Name;
            }

            if (Avatar != null)
            {
                Avatar.sprite = _commanderDataObject.Avatar;
            }

            if (Rank != null)
            {
                Rank.text = _commanderDataObject.Rank.ToString() + "%";
            }

            if (Selected != null)
            {
                Selected.gameObject.SetActive(Account.Instance.CurrentCommandorIndex.Property == _commanderIndex);
            }

            SetItemDescription(_commanderDataObject.Boost);

            // The tier button is chosen only when the shop level is below the requirement and the
            // commander is locked. Otherwise a commander unlocked in the account or never locked
            // gets Select, and the rest get Buy.
            if (menuData.GetLevel() < _commanderDataObject.ShopLvlRequired && _commanderDataObject.Locked)
            {
                if (LevelRequiredButton.Text != null)
                    LevelRequiredButton.Text.text = I2.Loc.ScriptLocalization.Get("General/Tier") + " " + (_commanderDataObject.ShopLvlRequired + 1);
                ButtonActive(ActiveType.LevelRequired);
            }
            else if (Account.Instance.CommandorUnlocked(index) || !_commanderDataObject.Locked)
            {
                ButtonActive(ActiveType.Select);
            }
            else
            {
                if (HardCurrencyButton != null && HardCurrencyButton.Text != null)
                {
                    // The same price expression PurchaseCommander charges, so the label matches
                    // the cost.
                    HardCurrencyButton.Text.text = RewardManager.GetCommanderPrice(_commanderDataObject.GetAverageBoosts() * _commanderDataObject.Price).ToString();
                }

                ButtonActive(ActiveType.Buy);
            }
        }

        protected void PurchaseCommander()
        {
            // Only when PurchaseItem returns true is the commander unlocked and then made current
            // through the property the cards listen to.
            if (Account.Instance.HardCurrencyProperty.PurchaseItem(RewardManager.GetCommanderPrice(_commanderDataObject.GetAverageBoosts() * _commanderDataObject.Price), HardCurrencyButton.transform.position, _commanderDataObject.Name, false))
            {
                Account.Instance.UnlockCommandor(_commanderIndex);
                Account.Instance.CurrentCommandorIndex.Property = _commanderIndex;
            }
        }

        protected void OnSelect()
        {
            Account.Instance.CurrentCommandorIndex.Property = _commanderIndex;
        }

        protected void OnChanged()
        {
            // Unity's overloaded null check catches a destroyed card still subscribed to the data
            // event; it unsubscribes itself and stops.
            if (this == null || gameObject == null)
            {
                if (_menuData != null)
                    _menuData.OnDataChange -= OnChanged;
                return;
            }
            UpdateUI(_commanderIndex, _menuData);
        }

        /// <summary>
        /// One button is shown for Buy, Select or LevelRequired; None hides all three.
        /// </summary>
        protected void ButtonActive(ActiveType value)
        {
            if (HardCurrencyButton != null)
            {
                HardCurrencyButton.gameObject.SetActive(value == ActiveType.Buy);
            }
            if (SelectButton != null)
            {
                SelectButton.gameObject.SetActive(value == ActiveType.Select);
            }

            if (LevelRequiredButton != null)
            {
                LevelRequiredButton.gameObject.SetActive(value == ActiveType.LevelRequired);
            }
        }

        public void OnLevelRequired()
        {
            HubEvents.OpenUpgradePage();
        }
    }
}

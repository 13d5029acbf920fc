/*
 * Drives the gem-mine page, where an owned pass or an active save runs a timed window in which
 * gems fill a cart as time passes. MenuUpdate reads purchase state and the menu tab, saves and
 * regenerates the gem list, spawns gem visuals, and tweens the cart to the elapsed fraction.
 * Update then keeps the cart and texts in step each frame through SetUIInformation.
 * _gemMineSaveData, _timeInfo and _currentPos are shared by these steps. CalcGemAmount turns a
 * fraction of the window into the summed gem value that OnClickCollectGems pays out before closing
 * the window.
 */
using DG.Tweening;
using DG.Tweening.Core;
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Analytics;
using WelbeVel.Hub;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.UI;
using WelbeVel.MiniGames.Treasury;
using WelbeVel.UI;
using WelbeVel.Utility;

namespace WelbeVel.GemMine
{
    public class GemMineUI : PageBase
    {
        [Header("GemMineUI")]
        [SerializeField]
        protected int MaxGems = 5;

        [SerializeField]
        protected long MaxHours = 24;

        public int MaxDays = 7;

        public int UnlockLvl = 1;

        public int MaxTreasures = 5;

        public GemItemUI[] GemsPrefabs;

        [Header("Treasures")]
        public TreasuryItemsData TreasuryItemsData;

        public Transform SpawnParent;

        public GameObject TreasuryUI;

        [Header("Localization")]

        [TermsPopup]
        public string ActiveStateLocalization = "GemMine/Active";

        [TermsPopup]
        public string InActiveStateLocalization = "GemMine/InActive";

        [TermsPopup]
        public string DayLocalization = "GemMine/Day";

        [TermsPopup]
        public string DaysLocalization = "GemMine/Days";

        [TermsPopup]
        public string FullLocalization = "GemMine/Full";

        [Header("IAP")]
        [IAPProductsName]
        public string[] ProductIDs;

        /// <summary>
        /// Resolved in Awake from ProductIDs in the same order; every loop over it is bounded by
        /// _productCount.
        /// </summary>
        protected IAPProduct[] _products;

        private int _productCount;

        [Header("Cart")]
        public RectTransform Cart;
        public RectTransform StartPoint;
        public RectTransform EndPoint;
        public RectTransform[] CartGems;

        [Header("UI")]
        public Text PriceText;

        public UIButton BuyButton;
        public UIButton CollectGemsButton;

        public RectTransform GemImageSpawn;
        public Text InCardText;
        public Text RemainingTimeText;
        public Text NextGemTimeText;
        public Text GemMineCurrentState;

        protected string _activeStateLocalization;
        protected string _inActiveStateLocalization;
        protected string _dayLocalization;
        protected string _daysLocalization;
        protected string _fullLocalization;

        /// <summary>
        /// Built from the saved Time, which TimeInfo treats as the window's end tick, so it
        /// measures time remaining. It is rebuilt whenever MaxHours or the save may have changed.
        /// </summary>
        protected TimeInfo _timeInfo;

        [Header("Cheats")]
        public long CheatTime;

        protected Tween _cartTween;
        /// <summary>
        /// Last value passed to SetCartPosition, the cart's 0..1 progress. SetUIInformation counts
        /// gems from it, so the counter follows the animated cart.
        /// </summary>
        protected float _currentPos;

        protected GemMineSaveData _gemMineSaveData;
        protected GemMineTab _gemMineTab;

        /// <summary>
        /// Gem visuals owned by this page; ResetGemMine destroys them and clears the list.
        /// </summary>
        protected System.Collections.Generic.List<GemItemUI> _spawnedGems = new System.Collections.Generic.List<GemItemUI>();

        protected override void Awake()
        {
            base.Awake();

            _gemMineSaveData = GemMineSaveData.Load();
            // Uses the inspector MaxHours until MenuUpdate rebuilds it with the tab value.
            _timeInfo = new TimeInfo(_gemMineSaveData.Time, MaxHours);

            _productCount = ProductIDs.Length;
            _products = new IAPProduct[_productCount];

            for (int i = 0; i < _productCount; i++)
            {
                _products[i] = Singleton<IAPManager>.Instance.GetProduct(ProductIDs[i]);
            }

            // Analytics event fires once per Awake whenever no listed product is owned.
            if (!IsPurchased())
                AnalyticsManager.CreateEvent("GemMine", "Opened while unpurchased");

            if (CollectGemsButton != null)
                CollectGemsButton.onClick.AddListener(OnClickCollectGems);

            for (int i = 0; i < _productCount; i++)
            {
                _products[i].OnPurchase += MenuUpdate;
            }
        }

        private void OnDestroy()
        {
            for (int i = 0; i < _productCount; i++)
            {
                _products[i].OnPurchase -= MenuUpdate;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            LocalizationManager.OnLocalizeEvent += Localization;

            Localization();

            Singleton<IAPManager>.Instance.OnPurchase.AddListener(OnProductPurchase);

            // Any cheat offset set earlier is dropped whenever the page is shown.
            CheatTime = 0;

            for (int i = 0; i < _productCount; i++)
            {
                _products[i].OnPurchase += MenuUpdate;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            LocalizationManager.OnLocalizeEvent -= Localization;

            Singleton<IAPManager>.Instance.OnPurchase.RemoveListener(OnProductPurchase);

            for (int i = 0; i < _productCount; i++)
            {
                _products[i].OnPurchase -= MenuUpdate;
            }

            // Kills the cart tween and destroys spawned gems, so the next enable starts from an
            // empty cart.
            ResetGemMine();
        }

        void Start()
        {
            // Runs after Awake has loaded the save data, which MenuUpdate needs or it returns
            // early.
            MenuUpdate();
        }

        protected virtual void Localization()
        {
            _activeStateLocalization = ScriptLocalization.Get(ActiveStateLocalization);
            _inActiveStateLocalization = ScriptLocalization.Get(InActiveStateLocalization);
            _dayLocalization = ScriptLocalization.Get(DayLocalization);
            _daysLocalization = ScriptLocalization.Get(DaysLocalization);
            _fullLocalization = ScriptLocalization.Get(FullLocalization);
        }

        protected virtual void OnProductPurchase(IAPProduct product)
        {
            if (product == null || _productCount == 0)
                return;

            // Reference comparison, so only products this page resolved log the purchase event,
            // and at most one event is logged per purchase.
            for (int i = 0; i < _productCount; i++)
            {
                if (product == _products[i])
                {
                    AnalyticsManager.CreateEvent("GemMine", "Purchased");
                    break;
                }
            }
        }

        protected void ResetGemMine()
        {
            if (_cartTween != null)
                _cartTween.Kill();

            foreach (var gem in _spawnedGems)
            {
                if (gem != null)
                    Destroy(gem.gameObject);
            }

            _spawnedGems.Clear();
        }

        protected virtual void SpawnGems(int[] gemIndex)
        {
            // Clears the previous visuals first, so calling SpawnGems again replaces rather than
            // adds.
            ResetGemMine();

            for (int i = 0; i < gemIndex.Length; i++)
            {
                // Each entry of gemIndex picks a prefab, so every value must be a valid index into
                // GemsPrefabs.
                GameObject gem = Instantiate(GemsPrefabs[gemIndex[i]].gameObject, GemImageSpawn);
                UtilityFunctions.ResetLocalRectTransform((RectTransform)gem.transform);

                GemItemUI gemUI = gem.GetComponent<GemItemUI>();
                gemUI.SetActive(true, i * 0.15f);
                _spawnedGems.Add(gemUI);
            }
        }

        protected virtual void SetCartPosition(float value)
        {
            Cart.transform.localPosition = Vector3.Lerp(StartPoint.localPosition, EndPoint.localPosition, value);

            // With Length + 1 slots, the last cart gem appears only near the end. For example,
            // with 4 cart gems a value of 0.5 gives floor(2.5) = 2, so gems 0 and 1 show; all 4
            // need a value of at least 0.8.
            float index = Mathf.FloorToInt((CartGems.Length + 1) * value);

            for (int i = 0; i < CartGems.Length; i++)
            {
                if (CartGems[i] != null)
                    CartGems[i].gameObject.SetActive(i + 1 <= index);
            }

            if (_spawnedGems != null)
            {
                // The same fraction decides how many spawned gems are mined. For example, 5 gems
                // at a value of 0.5 give floor(2.5) = 2, so gems 0 and 1 jump into the cart.
                index = Mathf.FloorToInt(_spawnedGems.Count * value);

                for (int i = 0; i < _spawnedGems.Count; i++)
                {
                    GemItemUI gem = _spawnedGems[i];
                    if (index > i)
                    {
                        // The enabled-image and IsPlaying checks keep a gem from restarting its
                        // jump on every call. The target is always CartGems[0], so that array must
                        // hold at least one entry once gems exist.
                        if (gem.gameObject != null && gem.GemImage.enabled && !gem.IsPlaying())
                        {
                            gem.DoJumpFx(CartGems[0].transform, 1f);
                        }
                    }
                }
            }

            _currentPos = value;
        }

        protected override void MenuUpdate()
        {
            if (_gemMineSaveData == null)
                return;

            // Rebuilt from the saved Time so a window end set since the last update is picked up.
            _timeInfo = new TimeInfo(_gemMineSaveData.Time, MaxHours);

            GemMineSaveData.Save(_gemMineSaveData);

            bool isPurchased = IsPurchased();

            if (CollectGemsButton != null)
            {
                // Collect is offered while a pass is owned or a window is running; Buy only when
                // neither holds.
                CollectGemsButton.GameObject.SetActive(isPurchased || _gemMineSaveData.Active);
            }

            if (BuyButton != null)
            {
                BuyButton.GameObject.SetActive(!isPurchased && !_gemMineSaveData.Active);
            }

            // Tab values override the inspector values, so _timeInfo is rebuilt with the tab's
            // MaxHours.
            _gemMineTab = MenuData.GetMenuTab<GemMineTab>();
            MaxGems = _gemMineTab.GemAmount;
            MaxHours = _gemMineTab.MaxHours;
            _timeInfo = new TimeInfo(_gemMineSaveData.Time, MaxHours);

            _currentPos = 0;
            if (isPurchased)
            {
                if (_gemMineSaveData.Active)
                {
                    // The cart snaps to the start, then the tween replays the fill from 0 up to
                    // the elapsed fraction. The fill runs over 5 s after a 0.3 s delay, on
                    // unscaled time.
                    SetCartPosition(0);
                    _gemMineSaveData.GenerateGems(GemsPrefabs.Length, MaxGems, false);
                    SpawnGems(_gemMineSaveData.Gems);
                    _timeInfo.CheatMinutes = CheatTime;
                    _timeInfo.UpdateTime();
                    _cartTween = DOVirtual.Float(0, (float)_timeInfo.NormalizedTimeInvert, 5, SetCartPosition)
                                         .SetDelay(0.3f).SetUpdate(true);
                }
                else
                {
                    // An owned pass with no running window starts a new one of MaxHours. It then
                    // re-enters MenuUpdate, which takes the active branch once Active reads true.
                    _gemMineSaveData.GenerateGems(GemsPrefabs.Length, MaxGems, true);
                    _gemMineSaveData.SetActive(MaxHours);
                    MenuUpdate();
                }
            }
            else
            {
                // Without a pass, gems are still shown, and the cart only fills if a window is
                // still marked active.
                _gemMineSaveData.GenerateGems(GemsPrefabs.Length, MaxGems, false);
                SpawnGems(_gemMineSaveData.Gems);
                if (_gemMineSaveData.Active)
                {
                    _timeInfo.CheatMinutes = CheatTime;
                    _timeInfo.UpdateTime();
                    _cartTween = DOVirtual.Float(0, (float)_timeInfo.NormalizedTimeInvert, 5, SetCartPosition).SetDelay(0.3f).SetUpdate(true);
                }
                else
                {
                    SetCartPosition(0);
                }
            }
        }

        protected int CalcGemAmount(float value)
        {
            // Sums the prefab Value of the first floor(Gems.Length * value) gems in save order.
            // For example, 5 gems at 0.45 give floor(2.25) = 2, so only gems 0 and 1 count; a
            // value of 0 counts nothing.
            int index = Mathf.FloorToInt(_gemMineSaveData.Gems.Length * value);

            int gemAmount = 0;
            for (int i = 0; i < index; i++)
            {
                gemAmount += GemsPrefabs[_gemMineSaveData.Gems[i]].Value;
            }

            return gemAmount;
        }

        protected virtual void Update()
        {
            // Nothing is drawn until MenuData exists.
            if (MenuData != null)
                SetUIInformation();
        }

        protected virtual void SetUIInformation()
        {
            if (_gemMineSaveData.Active)
            {
                _timeInfo.CheatMinutes = CheatTime;
                _timeInfo.UpdateTime();

                // While the intro tween plays it owns the cart position; once it stops or is
                // absent, the cart tracks elapsed time each frame.
                if ((_cartTween != null && !_cartTween.IsPlaying()) || _cartTween == null)
                {
                    SetCartPosition((float)_timeInfo.NormalizedTimeInvert);
                }

                int gemAmount = CalcGemAmount(_currentPos);

                if (InCardText != null)
                {
                    if (gemAmount == 0)
                    {
                        InCardText.text = $"<Color=#B40000FF>{gemAmount.ToString()}/{MaxGems}</Color>";
                    }
                    else
                    {
                        InCardText.text = $"<Color=Green>{gemAmount.ToString()}/{MaxGems}</Color>";
                    }
                }

                if (RemainingTimeText != null)
                {
                    RemainingTimeText.text = DrawTime(_timeInfo.TimeSpan);
                }

                if (NextGemTimeText != null)
                {
                    if (_timeInfo.NormalizedTime <= 0)
                    {
                        NextGemTimeText.text = "<Color=#B40000FF>00:00:00</Color>";
                    }
                    else
                    {
                        // One-based index of the next gem to be mined, taken from the elapsed
                        // fraction.
                        double normalized = Math.Floor(_timeInfo.NormalizedTimeInvert * MaxGems) + 1;

                        // Remaining minus MaxHours equals minus the elapsed time, so this gives
                        // the next gem's due time less the elapsed time. Example: MaxHours 24,
                        // MaxGems 5, 6 h elapsed gives invert 0.25 and floor(1.25) + 1 = 2. Then
                        // 18 - 24 + 4.8 × 2 = 3.6 h, shown as 03:36:00.
                        TimeSpan time = _timeInfo.TimeSpan - TimeSpan.FromHours(MaxHours) + TimeSpan.FromHours(((double)MaxHours / MaxGems) * normalized);
                        NextGemTimeText.text = DrawTime(time);
                    }
                }

                if (CollectGemsButton != null)
                {
                    // Collect is only enabled when the cart counter shows at least one gem's
                    // worth.
                    CollectGemsButton.Interactable = gemAmount > 0;
                }

                if (GemMineCurrentState != null)
                {
                    if (_timeInfo.NormalizedTime <= 0)
                    {
                        GemMineCurrentState.text = $"<Color=#B40000FF>{_inActiveStateLocalization}</Color>";
                    }
                    else
                    {
                        GemMineCurrentState.text = $"<Color=Green>{_activeStateLocalization}</Color>";
                    }
                }
            }
            else
            {
                if (InCardText != null)
                {
                    InCardText.text = $"<Color=#B40000FF>0/{MaxGems}</Color>";
                }

                if (RemainingTimeText != null)
                {
                    RemainingTimeText.text = "--:--:--";
                }

                if (NextGemTimeText != null)
                {
                    NextGemTimeText.text = "--:--:--";
                }

                if (GemMineCurrentState != null)
                {
                    GemMineCurrentState.text = $"<Color=#B40000FF>{_inActiveStateLocalization}</Color>";
                }
            }
        }

        protected virtual string DrawTime(TimeSpan time)
        {
            // Spans of two days or more show a whole-day count; 1 day 23 h reads as the singular
            // day string; anything under a day shows as HH:MM:SS.
            if (time.Days > 1)
            {
                return $"<Color=Green>{time.Days} {_daysLocalization}</Color>";
            }
            else if (time.Days > 0)
            {
                return $"<Color=Green>{time.Days} {_dayLocalization}</Color>";
            }
            else
            {
                // Zero or negative spans, such as an expired window, show a red 00:00:00.
                if (time.Ticks <= 0)
                    return "<Color=#B40000FF>00:00:00</Color>";
                else
                    return "<Color=Green>" + string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds) + "</Color>";
            }
        }

        /// <summary>
        /// Collect the gems 
        /// </summary>
        protected virtual void OnClickCollectGems()
        {
            _timeInfo.UpdateTime();
            // Payout uses the current elapsed fraction rather than _currentPos, so it can differ
            // from the counter while the cart tween is still running.
            int gemAmount = CalcGemAmount((float)_timeInfo.NormalizedTimeInvert);
            Singleton<Account>.Instance.IapCurrencyProperty.AddCurrency(gemAmount, StartPoint.position);

            GemMineCollectedGems.AddCollectedGem(gemAmount);

            // Closing the window and calling MenuUpdate either starts a new window at once, if a
            // pass is owned, or shows an idle, empty cart.
            _gemMineSaveData.Active = false;

            MenuUpdate();
        }

        /// <summary>
        /// True if any one listed product is owned; false when ProductIDs is empty.
        /// </summary>
        private bool IsPurchased()
        {
            for (int i = 0; i < _productCount; i++)
            {
                if (_products[i].IsPurchased)
                {
                    return true;
                }
            }

            return false;
        }
    }
}

/*
 * Shows one currency's balance in a text label and plays flying coin effects when that currency is
 * added or spent. OnEnable binds to the currency property chosen by the Currency field and to
 * account-wide changes, then refreshes at once. Every later change that alters the value makes the
 * label pop. Awake builds a fixed pool of MaxSpawn effect objects under the parent canvas. Each
 * add or remove request starts some of the idle ones in a staggered sequence, up to a count that
 * depends on the amount.
 */
using DG.Tweening;
using WelbeVel.Tools;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;

namespace WelbeVel.Currency
{
    public class CurrencyUI : MonoBehaviour
    {
        public CurrencyType Currency;
        public Text CurrencyText;
        protected Tween _tween;
        protected bool _init;

        [Header("Spawn fx")]
        public GameObject CurrencyFXPrefab;
        public Transform CurrencyFXPosition;
        /// <summary>
        /// -1 marks that no value has been shown yet, so the first refresh always writes the text.
        /// </summary>
        private int lastValue = -1;

        protected CurrencyAnim[] _currencyFX;
        protected CurrencyProperty _currencyProperty;

        public int MaxSpawn = 10;

        protected void Awake()
        {
            if (CurrencyFXPrefab != null)
            {
                SpawnCurrencyItems();
            }
        }

        protected void OnEnable()
        {
            // Only HardCurrency and IAPCurrency map to a property; GetCurrency returns null for
            // any other type.
            _currencyProperty = GetCurrency(Currency);
            _currencyProperty.OnChanged += OnChanged;
            _currencyProperty.OnAddCurrencyFx += PlayAddCurrencyFx;
            _currencyProperty.OnRemoveCurrencyFx += PlayRemoveCurrencyFx;

            // The account-wide event also triggers a refresh, and HasChanged skips the calls where
            // this currency's value is unchanged.
            Account.Instance.OnChanged += OnChanged;
            OnChanged();
        }

        protected void OnDisable()
        {
            _currencyProperty.OnChanged -= OnChanged;
            _currencyProperty.OnAddCurrencyFx -= PlayAddCurrencyFx;
            _currencyProperty.OnRemoveCurrencyFx -= PlayRemoveCurrencyFx;

            Account.Instance.OnChanged -= OnChanged;
        }

        protected void OnChanged()
        {
            if (CurrencyText != null && HasChanged())
            {
                // The first value is written without the pop. Each later change kills any running
                // tween, jumps the label to 1.7 times its size and eases it back to 1 over one
                // second on unscaled time.
                if (_init)
                {
                    if (_tween != null)
                    {
                        _tween.Kill();
                    }
                    CurrencyText.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);
                    _tween = CurrencyText.transform.DOScale(1, 1f).SetUpdate(true);
                }

                _init = true;
                CurrencyText.text = _currencyProperty.Property.ToString();
                lastValue = _currencyProperty.Property;
            }
        }

        protected void SpawnCurrencyItems()
        {
            if (CurrencyFXPrefab == null)
            {
                return;
            }

            Canvas canvas = GetComponentInParent<Canvas>();

            GameObject goFx = new GameObject("CurrencyFx");
            Transform fxParent = goFx.transform;
            fxParent.parent = canvas.transform;
            fxParent.localPosition = Vector3.zero;
            fxParent.localScale = Vector3.one;
            // A large sibling index moves the effect holder toward the end of the canvas's
            // children, so it draws over UI added before it.
            fxParent.SetSiblingIndex(10000); 

            // Each instance starts inactive and is reused by PlayCurrencyFx rather than created
            // per request.
            _currencyFX = new CurrencyAnim[MaxSpawn];
            for (int i = 0; i < MaxSpawn; i++)
            {
                goFx = GameObject.Instantiate(CurrencyFXPrefab.gameObject, fxParent) as GameObject;
                _currencyFX[i] = goFx.GetComponent<CurrencyAnim>();
                goFx.SetActive(false);
            }
        }

        public void PlayAddCurrencyFx(int value, bool positionSpawn, Vector3 position)
        {
            // Both effect directions need a position from the caller and a counter anchor; without
            // either nothing plays, though the label still updates through OnChanged.
            if (positionSpawn && CurrencyFXPosition != null)
            {
                PlayCurrencyFx(position, CurrencyFXPosition.position, CalcMaxCurrencyFx(value));
            }
        }

        public void PlayRemoveCurrencyFx(int value, bool positionSpawn, Vector3 position)
        {
            if (positionSpawn && CurrencyFXPosition != null)
            {
                // Spending runs the flight the other way, from the counter out to the given
                // position, with offsets inverted.
                PlayCurrencyFx(CurrencyFXPosition.position, position, CalcMaxCurrencyFx(value), true);
            }
        }

        protected int CalcMaxCurrencyFx(int value)
        {
            // The coin count grows with the amount: for HardCurrency, 100 gives ceil(0.67) = 1,
            // raised to 2, and 1000 gives ceil(6.67) = 7. For IAPCurrency, 3 gives 3 and 20 is
            // capped at 7. Any other type gives 1.
            switch (Currency)
            {
                case CurrencyType.HardCurrency:
                    return Mathf.Clamp(Mathf.CeilToInt(value / 150f), 2, 7);
                case CurrencyType.IAPCurrency:
                    return Mathf.Clamp(value, 1, 7);
            }

            return 1;
        }

        protected void PlayCurrencyFx(Vector3 startPos, Vector3 endPos, int maxCurrency, bool invertOffsets = false, float delay = 0.2f)
        {
            if (_currencyFX == null)
            {
                return;
            }
            int currencySpawned = 0;

            // Idle pool entries are started in order until maxCurrency is reached, the n-th one
            // delayed by n * delay seconds; if fewer are idle, fewer coins fly and nothing is
            // queued.
            for (int i = 0; i < MaxSpawn; i++)
            {
                if (!_currencyFX[i].IsPlaying() && currencySpawned < maxCurrency)
                {
                    _currencyFX[i].Play(startPos, endPos, invertOffsets).SetDelay(currencySpawned * delay);
                    currencySpawned++;
                }
            }
        }

        private bool HasChanged()
        {
            if (lastValue == -1)
            {
                return true;
            }
            return !(lastValue == _currencyProperty.Property);
        }

        protected CurrencyProperty GetCurrency(CurrencyType currencyType)
        {
            CurrencyProperty property = null;
            switch (currencyType)
            {
                case CurrencyType.HardCurrency:
                    property = Account.Instance.HardCurrencyProperty;
                    break;
                case CurrencyType.IAPCurrency:
                    property = Account.Instance.IapCurrencyProperty;
                    break;
            }
            return property;
        }
    }
}

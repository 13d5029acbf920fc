/*
 * Base status panel that fills arrays of health bars, crew bars, crew labels and level labels with
 * DOTween. HealthChanged squares its input before filling. It starts a looping red flash on any
 * bar at or below a quarter full and stops the flash when the bar recovers. CrewChanged caches its
 * last arguments so a language change can rebuild the localized crew labels. dangerTween is sized
 * from HealthBar in Awake, so the two arrays must keep the same length afterwards.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.UI
{
    public class Status : MonoBehaviour
    {
        [Header("Stats")]
        public Image[] HealthBar;
        public Image[] CrewBar;
        public Text[] CrewText;
        public Text[] Level;
        public Color startColor;
        protected Tween[] dangerTween;

        protected int healthbarCount;

        private float currentCrew;
        private int maxCrew;

        // Use this for initialization
        protected virtual void Awake()
        {
            healthbarCount = HealthBar.Length;

            dangerTween = new Tween[healthbarCount];

            EventManager.OnLanguageChanged += EventManager_OnLanguageChanged;
        }

        protected virtual void OnDestroy()
        {
            EventManager.OnLanguageChanged -= EventManager_OnLanguageChanged;
        }

        protected virtual void EventManager_OnLanguageChanged()
        {
            // Rebuilds the crew labels from the cached values so they pick up the new language.
            CrewChanged(currentCrew, maxCrew);
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void HealthChanged(float value)
        {
            // Squaring makes the bar fall faster than health: 0.5 health fills to 0.25, which
            // already triggers the danger flash.
            value = Mathf.Clamp01(Mathf.Pow(value, 2));

            for (int i = 0; i < HealthBar.Length; i++)
            {
                HealthBar[i].DOFillAmount(value, 0.5f);

                // The fill tween has only just started, so these checks read the bar's current
                // fill, not the target value.
                if (HealthBar[i].fillAmount > 0.25f && HealthBar[i].color != startColor)
                {
                    HealthBar[i].color = startColor;
                }

                if (HealthBar[i].fillAmount <= 0.25f)
                {
                    // Starts a flash only if none is playing, so repeated low-health events do not
                    // stack tweens.
                    if (dangerTween[i] == null || !dangerTween[i].IsPlaying())
                    {
                        // Loops -1 means endless; Yoyo swings the color to red and back each
                        // cycle.
                        dangerTween[i] = HealthBar[i].DOColor(Color.red, 0.5f).SetLoops(-1, LoopType.Yoyo);
                    }
                }
                else if (dangerTween[i] != null)
                {
                    // Rewind restores the color from before the flash, and Kill then stops the
                    // tween.
                    dangerTween[i].Rewind();
                    dangerTween[i].Kill();
                }
            }
        }

        /// <summary>
        /// Stops every flash and forces all bars back to startColor, including bars whose tween was
        /// already gone.
        /// </summary>
        protected void ResetDangerTween()
        {
            for (int i = 0; i < dangerTween.Length; i++)
            {
                if (dangerTween[i] != null)
                {
                    dangerTween[i].Rewind();
                    dangerTween[i].Kill();
                }
            }

            for (int i = 0; i < HealthBar.Length; i++)
            {
                if (HealthBar[i].color != startColor)
                {
                    HealthBar[i].color = startColor;
                }
            }
        }

        protected virtual void CrewChanged(float value, int max)
        {
            currentCrew = value;
            maxCrew = max;

            for (int i = 0; i < CrewBar.Length; i++)
            {
                if (CrewBar[i] != null)
                    CrewBar[i].DOFillAmount(value, 0.5f);
            }

            for (int i = 0; i < CrewText.Length; i++)
            {
                if (CrewText[i] != null)
                {
                    // value is a fraction, so 0.75 with max 8 prints 6/8 after the localized
                    // header.
                    CrewText[i].text = I2.Loc.ScriptLocalization.Get("Header/Crew") + ": " + Mathf.RoundToInt(value * max) + "/" + max;
                }
            }
        }

        protected void SetHealthColor(Color color)
        {
            for (int i = 0; i < HealthBar.Length; i++)
            {
                HealthBar[i].color = color;
            }
        }
    }
}

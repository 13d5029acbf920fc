/*
 * Binds a UI slider to Time.timeScale, restoring the last value from PlayerPrefs on Awake and
 * saving it on destroy, when the scale is reset to 1. Dragging to zero raises
 * MissionMapEvents.MapPaused(true) once, and leaving zero raises MapPaused(false) once. The paused
 * flag tracks which of the two was sent last.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.UI;


namespace MissionMap
{
    public class TimeSlider : MonoBehaviour
    {
        private Slider slider;
        private bool paused;
        private float pausedTimeValue;
        int count;

        #region UNITY_FUNCTIONS
        void Awake()
        {
            slider = GetComponent<Slider>();

            // Falls back to normal speed (1) when nothing has been saved yet.
            var sliderValue = PlayerPrefs.GetFloat("SpeedSliderValue", 1f);

            Time.timeScale = sliderValue;
            slider.value = sliderValue;
        }

        void OnEnable()
        {
            MenuManager.Instance.OnMenuChanged += OnMenuChanged;
        }

        void OnDisable()
        {
            MenuManager.Instance.OnMenuChanged -= OnMenuChanged;
        }

        void OnDestroy()
        {
            PlayerPrefs.SetFloat("SpeedSliderValue", slider.value);
            Time.timeScale = 1f;
        }
        #endregion UNITY_FUNCTIONS

        void OnMenuChanged(MenuInfo menuInfo)
        {
            // Pulls the current Time.timeScale back into the slider whenever the startup menu is
            // shown.
            if (menuInfo != null && menuInfo.Name == MenuManager.Instance.StartupMenu)
            {
                slider.value = Time.timeScale;
            }
        }

        public void OnTimeChanged()
        {
            // Exact comparison with zero; the paused flag keeps repeated zero or non-zero values
            // from sending duplicate events.
            if (slider.value == 0f)
            {
                if(!paused)
                {
                    MissionMapEvents.MapPaused(true);
                    paused = true;
                }
            }
            else
            {
                if(paused)
                {
                    MissionMapEvents.MapPaused(false);
                    paused = false;
                }
            }

            Time.timeScale = slider.value;
        }
    }
}

/*
 * Keeps the anti-aliasing and texture quality sliders in step with QualityManager. On enable it
 * loads the current values into the sliders and subscribes to them. Each slider change writes the
 * new value back and plays a UI sound, and on disable it unsubscribes and saves.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel.Audio;

namespace WelbeVel.Quality.UI
{
	public class QualitySettingsUI : MonoBehaviour
	{
		public Slider AntiAliasingSilder;

		public Slider TextureQuality;

        public AudioClip ButtonSound;

        protected virtual void OnEnable()
		{
			if (AntiAliasingSilder != null)
			{
				// The value is set before the listener is added, so syncing the slider writes
				// nothing and plays no sound.
				AntiAliasingSilder.value = QualityManager.AntiAliasing;
				AntiAliasingSilder.onValueChanged.AddListener(OnAntiAliasingSilderChanged);

			}

			if (TextureQuality != null)
			{
				// The slider runs opposite to the setting: with maxValue 3, quality 0 shows as 3
				// and quality 2 shows as 1.
				TextureQuality.value = Mathf.Abs(Mathf.RoundToInt((float) QualityManager.TextureQuality) - Mathf.RoundToInt(TextureQuality.maxValue));
				TextureQuality.onValueChanged.AddListener(OnTextureQualityChanged);
			}
		}

		protected virtual void OnDisable()
		{
			if (AntiAliasingSilder != null)
			{
				AntiAliasingSilder.onValueChanged.RemoveListener(OnAntiAliasingSilderChanged);
			}

			if (TextureQuality != null)
			{
				TextureQuality.onValueChanged.RemoveListener(OnTextureQualityChanged);
			}

			QualityManager.Save();
		}

		protected void OnAntiAliasingSilderChanged(float value)
		{
			QualityManager.AntiAliasing = Mathf.RoundToInt(value);
            Singleton<AudioManager>.Instance.PlayOneShot(ButtonSound, 1.0f, SoundType.UI, 1.0f);
        }

        protected void OnTextureQualityChanged(float value)
		{
            // Uses the same inversion as OnEnable, so slider value 1 with maxValue 3 stores
            // quality 2.
            QualityManager.TextureQuality = Mathf.Abs(Mathf.RoundToInt(value) - Mathf.RoundToInt(TextureQuality.maxValue));
            Singleton<AudioManager>.Instance.PlayOneShot(ButtonSound, 1.0f, SoundType.UI, 1.0f);
        }

    }
}

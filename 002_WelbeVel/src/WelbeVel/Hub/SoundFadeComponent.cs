/*
 * Keeps the last SoundFadeAddon applied and fades its named mixer over one second. It fades to
 * EnableVolume when the addon is applied or the component is re-enabled, and to DisableVolume when
 * the component is disabled.
 */
using UnityEngine;
using WelbeVel.Audio;

namespace WelbeVel.Hub
{
    public class SoundFadeComponent : MonoBehaviour, IMenuAddon
    {
        protected SoundFadeAddon _soundFadeAddon;

        /// <summary>
        /// The menu back on screen (from history) fades the mixer to EnableVolume again.
        /// </summary>
        private void OnEnable()
        {
            if (_soundFadeAddon != null)
            {
                UpdateAddon(_soundFadeAddon);
            }
        }

        private void OnDisable()
        {
            if (_soundFadeAddon != null)
            {
                Singleton<AudioManager>.Instance.FadeVolume(_soundFadeAddon.MixerName, _soundFadeAddon.DisableVolume, 1f);
            }
        }

        public void UpdateAddon(MenuAddon addon)
        {
            // Any other addon type leaves the field null, so later enable and disable calls do
            // nothing.
            _soundFadeAddon = addon as SoundFadeAddon;
            if (_soundFadeAddon != null)
            {
                Singleton<AudioManager>.Instance.FadeVolume(_soundFadeAddon.MixerName, _soundFadeAddon.EnableVolume, 1f);
            }
        }
    }
}

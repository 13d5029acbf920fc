using UnityEngine;
using WelbeVel.Audio;

namespace WelbeVel.Hub
{
    public class MusicAddonComponent : MonoBehaviour, IMenuAddon
    {
        protected bool _hasMusic;
        protected MusicAddon _musicAddon;

        /// <summary>
        /// The menu back on screen (from history) cross-fades to the applied addon's music again.
        /// </summary>
        protected void OnEnable()
        {
            if (_musicAddon != null)
            {
                UpdateAddon(_musicAddon);
            }
        }

        /// <summary>
        /// The first disable only sets the flag. Later disables cross-fade back to the manager's
        /// current music over half a second.
        /// </summary>
        protected void OnDisable()
        {
            if (_hasMusic)
            {
                Singleton<AudioManager>.Instance.CrossFadeMusic(Singleton<AudioManager>.Instance.CurrentMusic, 0.5f);
            }
            _hasMusic = true;
        }

        /// <summary>
        /// Addons of any other type (or none) clear the stored addon, so the next enable plays
        /// nothing, and leave the flag unchanged.
        /// </summary>
        public void UpdateAddon(MenuAddon addon)
        {
            MusicAddon addonComponent = addon as MusicAddon;
            _musicAddon = addonComponent;
            if (addonComponent != null)
            {
                Singleton<AudioManager>.Instance.CrossFadeMusic(addonComponent.Music, 0.5f);
                _hasMusic = true;
            }
        }
    }
}

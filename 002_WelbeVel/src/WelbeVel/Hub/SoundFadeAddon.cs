/*
 * Names a mixer and two volumes; SoundFadeComponent fades to EnableVolume when the addon is
 * applied or re-enabled, and to DisableVolume when it is disabled.
 */
using System;
using UnityEngine;

namespace WelbeVel.Hub
{
    public class SoundFadeAddon : MenuAddon
    {
        public string MixerName;
        public float EnableVolume;
        public float DisableVolume;

        public override Type AddonComponentType
        {
            get
            {
                return typeof(SoundFadeComponent);
            }
        }
    }
}

/*
 * Menu addon holding a music clip, paired with MusicAddonComponent, which cross-fades to that
 * clip.
 */
using UnityEngine;

namespace WelbeVel.Hub
{
    public class MusicAddon : MenuAddon
    {
        public AudioClip Music;
        public override System.Type AddonComponentType
        {
            get
            {
                return typeof(MusicAddonComponent);
            }
        }
    }
}

// Stand-in for Unity's AudioSource volume, pitch, loop and PlayOneShot with a volume scale: values held; no sound is played.
namespace UnityEngine
{
    public partial class AudioSource
    {
        private float _volume = 1f;

        /// <summary>Volume from 0 to 1; values outside are clamped.</summary>
        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            PlayOneShot(clip);
        }
    }
}

// Stand-in for Unity's AudioSource and AudioListener: components that hold their clip and pause state; no sound is played.
namespace UnityEngine
{
    public partial class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public void Play()
        {
        }

        public void Stop()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public partial class AudioListener : Behaviour
    {
        /// <summary>Whether all audio is paused.</summary>
        public static bool pause { get; set; }
    }
}

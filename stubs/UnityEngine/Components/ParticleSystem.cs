// Stand-in for Unity's UnityEngine.ParticleSystem: a component that records whether it is playing (for itself and, when asked, its child systems); no particles are made.
namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            SetPlaying(withChildren, true);
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            SetPlaying(withChildren, false);
        }

        public void Pause(bool withChildren)
        {
            SetPlaying(withChildren, false);
        }

        private void SetPlaying(bool withChildren, bool playing)
        {
            if (!withChildren)
            {
                isPlaying = playing;
                return;
            }
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps.isPlaying = playing;
            }
        }
    }
}

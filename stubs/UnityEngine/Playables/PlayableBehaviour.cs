// Stand-in for Unity's UnityEngine.Playables.PlayableBehaviour: the script part of a playable; the director calls OnBehaviourPlay when its clip starts playing.
namespace UnityEngine.Playables
{
    public abstract partial class PlayableBehaviour
    {
        public virtual void OnBehaviourPlay(Playable playable, FrameData info)
        {
        }
    }
}

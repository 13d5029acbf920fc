/*
 * Playable behaviour that holds one UnityEvent and invokes it when its clip starts playing. Create
 * builds the ScriptPlayable and injects the event, and EventClip uses it this way.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Events;

namespace TimelineExtension
{
    class UnityEventPlayable : PlayableBehaviour
    {
        UnityEvent unityEvent;

        public void Initialize(UnityEvent aUnityEvent)
        {
            unityEvent = aUnityEvent;
        }

        public void OnTrigger()
        {
            if (unityEvent != null)
            {
                unityEvent.Invoke();
            }
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            // The event fires only during real playback, so scrubbing or manual evaluation does
            // not invoke it.
            if (info.evaluationType == FrameData.EvaluationType.Playback)
            {
                OnTrigger();
            }
        }

        public static Playable Create(PlayableGraph graph, UnityEvent aUnityEvent)
        {
            var playable = ScriptPlayable<UnityEventPlayable>.Create(graph);
            playable.GetBehaviour().Initialize(aUnityEvent);
            return playable;
        }
    }
}

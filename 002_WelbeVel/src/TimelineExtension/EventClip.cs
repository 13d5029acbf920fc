/*
 * Timeline clip asset that looks up eventName in the EventTable on the GameObject passed in and
 * wraps that event in a UnityEventPlayable. When the name is empty, the table is missing or the
 * key is unknown, it returns a plain empty Playable, so the clip does nothing.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace TimelineExtension
{
    [System.Serializable]
    public class EventClip : PlayableAsset
    {
        public string eventName = string.Empty;

        /// <summary>
        /// New clips get a fixed length of two seconds.
        /// </summary>
        public override double duration
        {
            get
            {
                return 2.0f;
            }
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                return Playable.Create(graph);
            }

            EventTable eventTable = go.GetComponent<EventTable>();
            if (eventTable == null)
            {
                return Playable.Create(graph);
            }

            UnityEngine.Events.UnityEvent unityEvent = eventTable.GetEvent(eventName);
            if (unityEvent == null)
            {
                return Playable.Create(graph);
            }

            return UnityEventPlayable.Create(graph, unityEvent);
        }
    }
}

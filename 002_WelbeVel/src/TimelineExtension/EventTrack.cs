/*
 * Timeline track that holds EventClips. Each time its mixer is built, it relabels every EventClip
 * with its event name, or "<<Empty>>" when none is set, and then builds the standard mixer.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace TimelineExtension
{
    [TrackColor(0.7294118f, 0.7568628f, 0.1686275f)]
    [TrackClipType(typeof(EventClip))]
    public class EventTrack : TrackAsset
    {
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            foreach (TimelineClip item in GetClips())
            {
                EventClip eventClip = item.asset as EventClip;
                if (eventClip == null)
                {
                    continue;
                }

                item.displayName = string.IsNullOrEmpty(eventClip.eventName) ? "<<Empty>>" : eventClip.eventName;
            }

            return base.CreateTrackMixer(graph, go, inputCount);
        }
    }
}

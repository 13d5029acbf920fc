// Stand-in for Unity's UnityEngine.Timeline.TimelineAsset, TrackAsset and TimelineClip: a timeline holds tracks, a track holds clips placed in time.
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public partial class TimelineAsset : PlayableAsset
    {
        private readonly List<TrackAsset> _tracks = new List<TrackAsset>();

        /// <summary>
        /// The track at the index, or null when there is none.
        /// </summary>
        public TrackAsset GetOutputTrack(int index)
        {
            return index >= 0 && index < _tracks.Count ? _tracks[index] : null;
        }

        internal IEnumerable<TrackAsset> GetOutputTracks()
        {
            return _tracks;
        }

        /// <summary>
        /// The end of the last clip.
        /// </summary>
        public override double duration
        {
            get
            {
                // Always the latest clip end over the tracks; Unity's TimelineAsset can instead
                // keep a fixed length through its durationMode, which this stub lacks.
                double end = 0d;
                foreach (TrackAsset track in _tracks)
                {
                    end = System.Math.Max(end, track.duration);
                }
                return end;
            }
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return Playable.Create(graph, _tracks.Count);
        }
    }

    public abstract partial class TrackAsset : PlayableAsset
    {
        private readonly List<TimelineClip> _clips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips()
        {
            return _clips;
        }

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            return Playable.Create(graph, inputCount);
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return CreateTrackMixer(graph, owner, _clips.Count);
        }

        public override double duration
        {
            get
            {
                double end = 0d;
                foreach (TimelineClip clip in _clips)
                {
                    end = System.Math.Max(end, clip.end);
                }
                return end;
            }
        }
    }

    public partial class TimelineClip
    {
        public Object asset { get; internal set; }

        public string displayName { get; set; }

        public double start { get; internal set; }

        public double duration { get; internal set; }

        public double end
        {
            get { return start + duration; }
        }
    }
}

// Stand-in for Unity's UnityEngine.Playables.PlayableDirector and PlayState: plays its asset on the frame loop, starting each timeline clip when time reaches it and stopping at the asset's duration.
using System;
using System.Collections.Generic;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused = 0,
        Playing = 1
    }

    public partial class PlayableDirector : Behaviour
    {
        private readonly List<KeyValuePair<double, Playable>> _pending = new List<KeyValuePair<double, Playable>>();

        public PlayableAsset playableAsset;

        public double time { get; set; }

        public PlayState state { get; private set; }

        public double duration
        {
            get { return playableAsset == null ? 0d : playableAsset.duration; }
        }

        /// <summary>Nothing here reads a track's binding, so none is kept.</summary>
        public void SetGenericBinding(Object key, Object value)
        {
        }

        /// <summary>
        /// Builds the playables of the asset (each clip of a timeline, or the asset itself) and
        /// starts from time 0. With nothing to play it stops at once.
        /// </summary>
        public void Play()
        {
            _pending.Clear();
            time = 0d;
            if (playableAsset == null || !(duration > 0d))
            {
                Stop();
                return;
            }
            PlayableGraph graph = PlayableGraph.CreateInternal();
            TimelineAsset timeline = playableAsset as TimelineAsset;
            if (timeline != null)
            {
                foreach (TrackAsset track in timeline.GetOutputTracks())
                {
                    foreach (TimelineClip clip in track.GetClips())
                    {
                        PlayableAsset clipAsset = clip.asset as PlayableAsset;
                        if (clipAsset != null)
                        {
                            _pending.Add(new KeyValuePair<double, Playable>(clip.start, clipAsset.CreatePlayable(graph, gameObject)));
                        }
                    }
                }
            }
            else
            {
                _pending.Add(new KeyValuePair<double, Playable>(0d, playableAsset.CreatePlayable(graph, gameObject)));
            }
            state = PlayState.Playing;
            if (!playing.Contains(this))
            {
                playing.Add(this);
            }
            StartDue();
        }

        public void Stop()
        {
            _pending.Clear();
            state = PlayState.Paused;
            time = 0d;
        }

        private void StartDue()
        {
            for (int i = 0; i < _pending.Count; i++)
            {
                if (_pending[i].Key <= time)
                {
                    Playable playable = _pending[i].Value;
                    _pending.RemoveAt(i);
                    i--;
                    if (playable.Node != null && playable.Node.Behaviour != null)
                    {
                        // Only OnBehaviourPlay is called, once per clip when its start is reached;
                        // Unity also calls OnBehaviourPause when a clip ends and per-frame
                        // callbacks such as PrepareFrame and ProcessFrame, which this stub never
                        // does.
                        playable.Node.Behaviour.OnBehaviourPlay(playable, new FrameData { evaluationType = FrameData.EvaluationType.Playback });
                    }
                }
            }
        }

        private static readonly List<PlayableDirector> playing = new List<PlayableDirector>();

        static PlayableDirector()
        {
            FrameLoop.Ticked += AdvanceAll;
        }

        private static void AdvanceAll()
        {
            foreach (PlayableDirector director in playing.ToArray())
            {
                if (director == null || director.state != PlayState.Playing)
                {
                    playing.Remove(director);
                }
                else if (director.isActiveAndEnabled)
                {
                    director.Advance();
                }
            }
        }

        private void Advance()
        {
            // Time advances only by the scaled frame time, and only while the director is active
            // and enabled; this stub has no update mode, whereas Unity's DirectorUpdateMode can
            // also follow unscaled time, the DSP clock or manual evaluation.
            time += Time.deltaTime;
            StartDue();
            if (time >= duration)
            {
                Stop();
            }
        }
    }
}

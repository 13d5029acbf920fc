/*
 * Binds the first output track of the director's Timeline to the scene's CinemachineBrain, and can
 * then start playback. ExecuteInEditMode makes OnEnable run in the editor as well. Reset rebinds
 * only when an asset is assigned. Both references are found lazily and cached by their properties.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace WelbeVel.Cinematic
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(PlayableDirector))]
    public class CinematicFindCamera : MonoBehaviour
    {
        public bool PlayOnEnable = false;

        protected PlayableDirector m_playableDirector;
        public PlayableDirector PlayableDirector
        {
            get
            {
                if (m_playableDirector == null)
                {
                    m_playableDirector = GetComponent<PlayableDirector>();
                }
                return m_playableDirector;
            }
        }


        protected CinemachineBrain m_cinemachineBrain;
        public CinemachineBrain CinemachineBrain
        {
            get
            {
                if (m_cinemachineBrain == null)
                {
                    // The first CinemachineBrain found in the scene is cached and reused until it
                    // becomes null.
                    m_cinemachineBrain = FindObjectOfType<CinemachineBrain>();
                }
                return m_cinemachineBrain;
            }
        }

        protected virtual void OnEnable()
        {
            FixCinemachineBindings();
        }

        public virtual void Reset()
        {
            if (PlayableDirector.playableAsset != null)
            {
                FixCinemachineBindings();
            }
        }

        public void FixCinemachineBindings()
        {
            // The asset must be a TimelineAsset, and output track 0 is assumed to be the one
            // driven by the brain.
            var playableAsset = (TimelineAsset)PlayableDirector.playableAsset;
            var track = playableAsset.GetOutputTrack(0);
            PlayableDirector.SetGenericBinding(track, CinemachineBrain);

            // Play sits inside FixCinemachineBindings, so when PlayOnEnable is set, Reset also
            // starts playback.
            if (PlayOnEnable)
            {
                PlayableDirector.Play();
            }
        }
    }
}

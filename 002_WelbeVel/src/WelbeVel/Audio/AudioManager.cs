using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.Audio
{
    /// <summary>
    /// Plays the game's sounds. One-shots go through one source per SoundType; music goes through
    /// two sources so a cross-fade can fade one out while the other fades in. CurrentMusic is the
    /// scene's own music (set by PlayMusic); cross-fades to other clips, such as a menu addon's,
    /// leave it unchanged so the scene music can be faded back in. Volumes are kept per name:
    /// a SoundType's sources play at the volume stored under the SoundType's name.
    /// </summary>
    public class AudioManager : Singleton<AudioManager>
    {
        public AudioClip CurrentMusic { get; protected set; }

        private readonly Dictionary<SoundType, AudioSource> sources = new Dictionary<SoundType, AudioSource>();
        private readonly Dictionary<string, float> volumes = new Dictionary<string, float>();
        private readonly Dictionary<string, Coroutine> volumeFades = new Dictionary<string, Coroutine>();

        private AudioSource musicSource;
        private AudioSource fadingMusicSource;
        private Coroutine musicFade;

        private AudioSource GetSource(SoundType type)
        {
            AudioSource source;
            if (!sources.TryGetValue(type, out source) || source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
                source.volume = GetVolume(type.ToString());
                sources[type] = source;
            }
            return source;
        }

        private float GetVolume(string mixerName)
        {
            float volume;
            return volumes.TryGetValue(mixerName, out volume) ? volume : 1f;
        }

        public void PlayOneShot(AudioClip clip, float volume, SoundType type, float pitch = 1f)
        {
            if (clip == null)
                return;

            AudioSource source = GetSource(type);
            source.pitch = pitch;
            source.PlayOneShot(clip, volume);
        }

        /// <summary>
        /// Makes clip the scene music and fades to it.
        /// </summary>
        public void PlayMusic(AudioClip clip, float fadeTime)
        {
            CurrentMusic = clip;
            CrossFadeMusic(clip, fadeTime);
        }

        public void StopMusic()
        {
            CurrentMusic = null;
            CrossFadeMusic(null, 0f);
        }

        /// <summary>
        /// Fades the playing music out and clip in over time seconds of real time. A null clip
        /// fades to silence; the clip already playing is left as it is.
        /// </summary>
        public void CrossFadeMusic(AudioClip clip, float time)
        {
            if (musicSource == null)
            {
                musicSource = gameObject.AddComponent<AudioSource>();
                fadingMusicSource = gameObject.AddComponent<AudioSource>();
            }

            if (musicSource.clip == clip && clip != null)
                return;

            if (musicFade != null)
                StopCoroutine(musicFade);

            // The playing source becomes the one fading out.
            AudioSource previous = musicSource;
            musicSource = fadingMusicSource;
            fadingMusicSource = previous;

            musicSource.clip = clip;
            musicSource.loop = true;
            musicSource.volume = 0f;
            if (clip != null)
                musicSource.Play();

            musicFade = StartCoroutine(FadeMusic(previous, musicSource, time));
        }

        private IEnumerator FadeMusic(AudioSource fadeOut, AudioSource fadeIn, float time)
        {
            float target = GetVolume(SoundType.Music.ToString());
            float startOut = fadeOut.volume;
            float elapsed = 0f;

            while (elapsed < time)
            {
                elapsed += Time.unscaledDeltaTime;
                float t = Mathf.Clamp01(elapsed / time);
                fadeOut.volume = Mathf.Lerp(startOut, 0f, t);
                fadeIn.volume = Mathf.Lerp(0f, target, t);
                yield return null;
            }

            fadeOut.volume = 0f;
            fadeOut.Stop();
            fadeIn.volume = target;
            musicFade = null;
        }

        /// <summary>
        /// Fades the volume kept under mixerName to volume over time seconds of real time. A fade
        /// already running on that name is replaced.
        /// </summary>
        public void FadeVolume(string mixerName, float volume, float time)
        {
            Coroutine running;
            if (volumeFades.TryGetValue(mixerName, out running) && running != null)
                StopCoroutine(running);

            volumeFades[mixerName] = StartCoroutine(DoFadeVolume(mixerName, volume, time));
        }

        private IEnumerator DoFadeVolume(string mixerName, float volume, float time)
        {
            float start = GetVolume(mixerName);
            float elapsed = 0f;

            while (elapsed < time)
            {
                elapsed += Time.unscaledDeltaTime;
                SetVolume(mixerName, Mathf.Lerp(start, volume, Mathf.Clamp01(elapsed / time)));
                yield return null;
            }

            SetVolume(mixerName, volume);
            volumeFades.Remove(mixerName);
        }

        private void SetVolume(string mixerName, float volume)
        {
            volumes[mixerName] = volume;

            foreach (KeyValuePair<SoundType, AudioSource> pair in sources)
            {
                if (pair.Key.ToString() == mixerName && pair.Value != null)
                    pair.Value.volume = volume;
            }

            if (mixerName == SoundType.Music.ToString() && musicSource != null && musicFade == null)
                musicSource.volume = volume;
        }
    }
}

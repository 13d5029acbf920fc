using UnityEngine;
using WelbeVel;
using WelbeVel.Audio;

/// <summary>
/// Starts a scene's music through the AudioManager when the scene starts. StopMusic fades it out;
/// destroying this object (as the tutorial does to silence the menu) stops it as well.
/// </summary>
public class PlayMusic : MonoBehaviour
{
    public AudioClip Music;
    public float FadeTime = 1f;

    private bool playing;

    void Start()
    {
        if (Music == null)
            return;

        Singleton<AudioManager>.Instance.PlayMusic(Music, FadeTime);
        playing = true;
    }

    public void StopMusic()
    {
        if (!playing)
            return;

        playing = false;
        Singleton<AudioManager>.Instance.StopMusic();
    }

    void OnDestroy()
    {
        StopMusic();
    }
}

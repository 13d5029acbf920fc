/*
 * On every enable, finds a PlayMusic instance in the scene, if any, and stops its music.
 */
using UnityEngine;

public class StopMainMusic : MonoBehaviour
{
    void OnEnable()
    {
        StopMusic();
    }

    void StopMusic()
    {
        var playmusic = FindObjectOfType<PlayMusic>();
        if (playmusic != null)
        {
            playmusic.StopMusic();
        }
    }
}

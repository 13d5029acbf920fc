/*
 * Plays game sound effects through the shared audio manager and exposes itself as a static
 * instance. Gun-fire events pick a random clip and a random pitch between PitchMin and PitchMax.
 * Hit and destroy effects are rate-limited: each plays only after its own random 0.1–0.25 s gap
 * since it last played.
 */
using WelbeVel.Audio;
using UnityEngine;

public class GameSounds : MonoBehaviour
{
    public static GameSounds Instance;

    public AudioClip[] FireSounds;
    public float PitchMin, PitchMax;

    /// <summary>
    /// Starting at -5 lets the first call play, since -5 + 0.25 is below any realtimeSinceStartup
    /// value.
    /// </summary>
    private float lastHitFireTime = -5;
    private float lastDestroyFireTime = -5;
    private float randomHitWait;
    private float randomDestroyWait;
    // Use this for initialization
    void Awake()
    {
        Instance = this;
        randomHitWait = UnityEngine.Random.Range(0.1f, 0.25f);
        randomDestroyWait = UnityEngine.Random.Range(0.1f, 0.25f);
    }

    void OnEnable()
    {
        EventManager.OnGunsFired += EventManager_OnGunsFired;
    }

    void OnDisable()
    {
        EventManager.OnGunsFired -= EventManager_OnGunsFired;
    }

    void EventManager_OnGunsFired(float item)
    {
        float _pitch = UnityEngine.Random.Range(PitchMin, PitchMax);
        AudioManager.Instance.PlayOneShot(FireSounds[UnityEngine.Random.Range(0,FireSounds.Length)], 1f, SoundType.FX, _pitch);
    }

    public void PlayHitFX(AudioClip clip)
    {
        // Real time keeps the throttling working while timeScale is zero. For example, a last play
        // at 3.0 with a wait of 0.2 blocks every call before 3.2.
        if(lastHitFireTime + randomHitWait <= Time.realtimeSinceStartup)
        {
            AudioManager.Instance.PlayOneShot(clip, 1f, SoundType.FX , 1);
            lastHitFireTime = Time.realtimeSinceStartup;
            randomHitWait = UnityEngine.Random.Range(0.1f, 0.25f);
        }

    }

    public void PlayDestroyFX(AudioClip clip)
    {

        if(lastDestroyFireTime + randomDestroyWait <= Time.realtimeSinceStartup)
        {
            AudioManager.Instance.PlayOneShot(clip, 0.2f, SoundType.FX , 1);
            lastDestroyFireTime = Time.realtimeSinceStartup;
            randomDestroyWait = UnityEngine.Random.Range(0.1f, 0.25f);
        }
    }
}

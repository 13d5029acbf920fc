using System.Collections;
using UnityEngine;

/// <summary>
/// The end-of-battle animation that the VictoryAnimation and DefeatAnimation scenes hold. On
/// EventManager.ShowVictoryAnimation (or ShowDefeatAnimation when Defeat is set) it shows its
/// animation object and, AnimationTime seconds of real time later, calls the callback it was handed
/// (the caller opens its results menu there). The object stays as the animation left it; the scenes
/// are reloaded before the next wave.
/// </summary>
public class BattleEndAnimation : MonoBehaviour
{
    public bool Defeat;
    public GameObject Animation;
    public float AnimationTime = 3f;

    void OnEnable()
    {
        if (Defeat)
            EventManager.OnShowDefeatAnimation += Play;
        else
            EventManager.OnShowVictoryAnimation += Play;
    }

    void OnDisable()
    {
        EventManager.OnShowDefeatAnimation -= Play;
        EventManager.OnShowVictoryAnimation -= Play;
    }

    void Play(System.Action callback)
    {
        StartCoroutine(PlayRoutine(callback));
    }

    IEnumerator PlayRoutine(System.Action callback)
    {
        if (Animation != null)
            Animation.SetActive(true);

        yield return new WaitForSecondsRealtime(AnimationTime);

        callback();
    }
}

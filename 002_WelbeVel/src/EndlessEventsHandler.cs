/*
 * Shows and hides groups of scene objects in response to wave events. A wave clear or failure
 * activates the matching array, and the end of the clear or fail animation deactivates another
 * array. Subscriptions to EventManager exist only while this component is enabled. The two public
 * methods raise the animation-finished events, which this component also listens for, so calling
 * one leads to the matching deactivation.
 */
using UnityEngine;
using UnityEngine.Events;

public class EndlessEventsHandler : MonoBehaviour
{
    public GameObject[] EnableOnWaveEnd;
    public GameObject[] EnableOnWaveFailed;
    public GameObject[] DisableOnWaveClearAnimationFinished;
    public GameObject[] DisableOnWaveFailedAnimationFinished;

    private void OnEnable()
    {
        EventManager.OnWaveClear += EventManager_OnWaveEnd;
        EventManager.OnWaveFailed += EventManager_OnWaveFailed;
        EventManager.OnWaveClearAnimationFinished += EventManager_OnWaveClearAnimationFinished;
        EventManager.OnWaveFailAnimationFinished += EventManager_OnWaveFailAnimationFinished;
    }

    private void OnDisable()
    {
        EventManager.OnWaveClear -= EventManager_OnWaveEnd;
        EventManager.OnWaveFailed -= EventManager_OnWaveFailed;
        EventManager.OnWaveClearAnimationFinished -= EventManager_OnWaveClearAnimationFinished;
        EventManager.OnWaveFailAnimationFinished -= EventManager_OnWaveFailAnimationFinished;
    }

    public void WaveClearedAnimationFinished()
    {
        EventManager.WaveClearAnimationFinished();
    }

    public void WaveFailedAnimationFinished()
    {
        EventManager.WaveFailAnimationFinished();
    }

    private void EventManager_OnWaveFailAnimationFinished()
    {
        DisableCollection(DisableOnWaveFailedAnimationFinished);
    }

    private void EventManager_OnWaveClearAnimationFinished()
    {
        DisableCollection(DisableOnWaveClearAnimationFinished);
    }

    /// <summary>
    /// The wave number argument is not used; only the failure itself matters here.
    /// </summary>
    private void EventManager_OnWaveFailed(int item)
    {
        EnableCollection(EnableOnWaveFailed);
    }

    private void EventManager_OnWaveEnd(int item)
    {
        EnableCollection(EnableOnWaveEnd);
    }

    /// <summary>
    /// Every entry must be assigned; an empty slot throws and leaves the remaining objects
    /// untouched.
    /// </summary>
    private void EnableCollection(GameObject[] collection)
    {
        for (int i = 0; i < collection.Length; i++)
        {
            collection[i].SetActive(true);
        }
    }

    private void DisableCollection(GameObject[] collection)
    {
        for (int i = 0; i < collection.Length; i++)
        {
            collection[i].SetActive(false);
        }
    }
}

using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Turns a trigger collider's enter and exit into UnityEvents: one set without arguments and one
/// set that passes the transform of the object that entered or left.
/// </summary>
public class TriggerEvents : MonoBehaviour
{
    [System.Serializable]
    public class TriggeredObjectEvent : UnityEvent<Transform>
    {
    }

    public UnityEvent OnTriggerEnterEvent = new UnityEvent();
    public UnityEvent OnTriggerExitEvent = new UnityEvent();

    public TriggeredObjectEvent OnObjectEnteredTriggerEvent = new TriggeredObjectEvent();
    public TriggeredObjectEvent OnObjectExitedTriggerEvent = new TriggeredObjectEvent();

    void OnTriggerEnter(Collider other)
    {
        OnTriggerEnterEvent.Invoke();
        OnObjectEnteredTriggerEvent.Invoke(other.transform);
    }

    void OnTriggerExit(Collider other)
    {
        OnTriggerExitEvent.Invoke();
        OnObjectExitedTriggerEvent.Invoke(other.transform);
    }
}

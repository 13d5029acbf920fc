/*
 * Serializable UnityEvent with one bool argument, so the inspector can show and wire it.
 */
using System;
using UnityEngine.Events;


namespace WelbeVel.Hub
{
    [Serializable]
    public class BoolEvent : UnityEvent<bool>
    {
    }
}

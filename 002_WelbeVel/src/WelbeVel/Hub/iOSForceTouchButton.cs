using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace WelbeVel.Hub
{
    /// <summary>
    /// Added at run time to hub buttons on iPhone. A normal tap raises OnClick; a press reported
    /// with force raises OnForceClick with its strength. The engine here reports no touch
    /// pressure, so only taps occur.
    /// </summary>
    public class iOSForceTouchButton : MonoBehaviour, IPointerClickHandler
    {
        public event Action<EiOSTouchType> OnForceClick;
        public event Action OnClick;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (OnClick != null)
                OnClick();
        }
    }
}

using UnityEngine;

namespace WelbeVel.SpinTheWheel
{
    /// <summary>
    /// The hub's notice for the prize wheel: shows NotificationObject while the wheel has spins
    /// left. SpinTheWheelObject is the wheel it watches.
    /// </summary>
    public class SpinWheelNotification : MonoBehaviour
    {
        public DailySpin SpinTheWheelObject;
        public GameObject NotificationObject;

        protected virtual void Update()
        {
            if (NotificationObject != null && SpinTheWheelObject != null)
            {
                bool show = SpinTheWheelObject.SpinCount > 0;
                if (NotificationObject.activeSelf != show)
                    NotificationObject.SetActive(show);
            }
        }
    }
}

/*
 * Shows combat timer bars while enabled by listening to the mission map's combat timer event. Each
 * update fills and shows the entries whose icon type matches, and hides every other entry. All
 * timers start hidden on enable. The subscription is removed on disable, so a disabled component
 * gets no updates.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MissionMap
{
    public class CombatTimer : MonoBehaviour
    {
        public IconObject[] CombatTimerObjects;
        [Serializable]
        public class IconObject
        {
            public IconType IconType;
            public GameObject TimerObject;
            public Image BarImage;
        }

        protected virtual void OnEnable()
        {
            MissionMapEvents.OnUpdateCombatTimer += OnUpdateCombatTimer;
            foreach (IconObject iconObject in CombatTimerObjects)
            {
                iconObject.TimerObject.SetActive(false);
            }
        }

        protected virtual void OnDisable()
        {
            MissionMapEvents.OnUpdateCombatTimer -= OnUpdateCombatTimer;
        }

        protected virtual void OnUpdateCombatTimer(float time, IconType IconType)
        {
            foreach (IconObject iconObject in CombatTimerObjects)
            {
                if (iconObject.IconType == IconType)
                {
                    iconObject.BarImage.fillAmount = time;
                    // A time of zero or less hides the matching entry as well.
                    iconObject.TimerObject.SetActive(time > 0);
                }
                else
                {
                    iconObject.TimerObject.SetActive(false);
                }
            }
        }
    }
}

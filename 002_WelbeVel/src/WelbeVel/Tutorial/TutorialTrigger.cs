/*
 * Advances the tutorial one chapter the first time OnTriggerEnter is called; later calls on this
 * component do nothing.
 */
using UnityEngine;

namespace WelbeVel.Tutorial
{
    public class TutorialTrigger : MonoBehaviour
    {
        private bool triggered;

        private void Awake()
        {
            triggered = false;
        }

        public virtual void OnTriggerEnter()
        {
            if (!triggered)
            {
                triggered = true;
                TutorialManager.NextChapter();
            }
        }
    }
}

using UnityEngine;

namespace WelbeVel.UI
{
    /// <summary>
    /// A tutorial hint made of steps shown one at a time. Each TutorialDialogue below it calls
    /// Next when its dialogue closes; after the last step the hint hides itself. While
    /// HideAllTutorials is set (the tutorial scene runs its own chapters) the hint stays hidden.
    /// </summary>
    public class TutorialUI : MonoBehaviour
    {
        public static bool HideAllTutorials;

        public GameObject[] Steps = new GameObject[0];

        protected int _currentStep;

        protected virtual void OnEnable()
        {
            if (HideAllTutorials)
            {
                gameObject.SetActive(false);
                return;
            }

            ShowStep(0);
        }

        public virtual void Next()
        {
            ShowStep(_currentStep + 1);

            if (_currentStep >= Steps.Length)
            {
                gameObject.SetActive(false);
            }
        }

        protected void ShowStep(int index)
        {
            _currentStep = index;
            for (int i = 0; i < Steps.Length; i++)
            {
                if (Steps[i] != null)
                {
                    Steps[i].SetActive(i == index);
                }
            }
        }
    }
}

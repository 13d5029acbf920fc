/*
 * Opens a tutorial dialogue when its menu opens and, once the dialogue closes, moves the parent
 * TutorialUI to its next step and fires OnComplete.
 */
using UnityEngine;
using UnityEngine.Events;
using WelbeVel.Endless;
using DG.Tweening;

namespace WelbeVel.UI
{
    public class ShowDialogue : MonoBehaviour
    {
    }

    public class TutorialDialogue : MonoBehaviour, IMenuOpen
    {
        public DialogueData Dialogue;
        public UnityEvent OnComplete;

        protected TutorialUI _tutorialUI;

        public virtual void MenuOpen()
        {
            DialogueText.ShowDialogue(Dialogue, onDialogueComplete: OnDialogueComplete);
        }

        protected virtual void OnDialogueComplete()
        {
            // The parent TutorialUI is looked up on completion and cached once found; if none is
            // found, only OnComplete runs.
            if(_tutorialUI == null)
            {
                _tutorialUI = GetComponentInParent<TutorialUI>();
            }

            if(_tutorialUI != null)
            {
                _tutorialUI.Next();
            }

            if(OnComplete != null)
            {
                OnComplete.Invoke();
            }
        }
    }
}

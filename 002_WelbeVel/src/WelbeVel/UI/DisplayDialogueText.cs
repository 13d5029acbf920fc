/*
 * Shows a configured DialogueData when the component is enabled, optionally only the first time
 * for a SaveId, and raises Unity events when the last line finishes and when the dialogue closes.
 */
using UnityEngine;
using UnityEngine.Events;

namespace WelbeVel.UI
{
    public class DisplayDialogueText : DialogueText
    {
        public DialogueData Dialogue;
        [Space]
        public bool ShowOnlyOnce;
        public string SaveId;

        [Header("Events")]
        public UnityEvent OnDialogueCompleteEvent;
        public UnityEvent OnTextCompleteEvent;

        [Header("Display Dialogue Text")]
        [SerializeField] public bool DisableOnStart = true;

        /// <summary>
        /// With 3 lines, index 1 only marks a next line as available, while index 2 raises
        /// OnTextCompleteEvent and sets textComplete.
        /// </summary>
        protected override void TextComplete()
        {
            if (textCompleteIcon != null)
                textCompleteIcon.SetActive(true);

            if (currentDialogueIndex < currentDialogue.Dialogues.Length - 1)
            {
                newDialogueAvailable = true;
            }
            else
            {
                if (OnTextCompleteEvent != null)
                    OnTextCompleteEvent.Invoke();


                textComplete = true;
            }
        }

        protected override void Awake()
        {
            // Hides the panel before anything is shown.
            if (TextboxPanel != null && DisableOnStart)
                TextboxPanel.SetActive(false);


        }


        protected override void OnEnable()
        {
            // Without dialogue data nothing runs, not even the base OnEnable.
            if (Dialogue == null)
            {
                return;
            }
            base.OnEnable();
            //- werking show only once
            if (ShowOnlyOnce)
            {
                //- als het de eerste keer wordt afgespeeld
                if (SecurePlayerPrefs.GetInt(SaveId, 0) == 0)
                {
                    ShowDialogue(Dialogue.ToDialogueSequence(null));
                    // Stored right after showing, so every later enable hides the panel instead.
                    SecurePlayerPrefs.SetInt(SaveId, 1);
                }
                else
                //- als het voor een 2de maal wordt afgespeeld
                {
                    if (TextboxPanel != null)
                        TextboxPanel.SetActive(false);
                }
            }
            else
            {
                ShowDialogue(Dialogue.ToDialogueSequence(null));
            }
        }

        public override void CloseDialogue()
        {
            base.CloseDialogue();

            if (OnDialogueCompleteEvent != null)
                OnDialogueCompleteEvent.Invoke();
        }
    }
}

/*
 * Shows a DialogueSequence in a single on-screen text box, typing each Dialogue one character at a
 * time and advancing on clicks. The static ShowDialogue builds the sequence from DialogueData and
 * routes it to the one live DialogueText. SetDialogue and a self-restarting coroutine then reveal
 * the text, and TextComplete decides whether the next OnClick moves to the next entry or closes
 * the box. For rich text, currentIndex walks the marked-up Text while currenNoRichTextIndex walks
 * its tag-free copy, and still-open tags are closed after the typed part. The box registers with
 * EscapeHandler while open, and CloseDialogue fires OnDialogueComplete.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

namespace WelbeVel.UI
{
    [Serializable]
    public class Dialogue
    {
        public string Name;

        [Space(5), Multiline(3)] public string Text;

        public Sprite Sprite;

        /// <summary>
        /// Tag elements with positions in Text; when null, Text is typed as plain text.
        /// </summary>
        public List<RichTextReader.Element> RichTextElement;
        /// <summary>
        /// Text with its tags removed; the untyped remainder is drawn from this string.
        /// </summary>
        public string NoRichText = string.Empty;
    }

    [Serializable]
    public class DialogueSequence
    {
        public Dialogue[] Dialogues;
    }

    public class DialogueText : MonoBehaviour
    {
        public static DialogueText Instance;
        public Action OnDialogueComplete;

        [SerializeField]
        protected float TextRate = 0.02f;

        /// <summary>
        /// Delay used instead of TextRate before a comma appears.
        /// </summary>
        protected float TextCommaRate = 0.3f;

        [SerializeField] protected Text Name, Text;

        [SerializeField] protected Image characterImage;

        [SerializeField] protected GameObject TextboxPanel, textCompleteIcon, NameObject;

        protected DialogueSequence currentDialogue;
        /// <summary>
        /// currentIndex counts characters of Text, tags included, while currenNoRichTextIndex
        /// counts characters of NoRichText; the two drift apart whenever tags are skipped.
        /// </summary>
        protected int currentIndex, currenNoRichTextIndex;
        protected int currentDialogueIndex;
        /// <summary>
        /// Set by TextComplete and read by OnClick, together with textComplete.
        /// </summary>
        protected bool newDialogueAvailable;
        protected bool textComplete;

        protected bool dialogueActive;
        protected bool hasComma;

        /// <summary>
        /// Rich text elements open at currentIndex, in the order they were entered.
        /// </summary>
        protected List<RichTextReader.Element> _activeElements = new List<RichTextReader.Element>();

        public static void ShowDialogue(DialogueData dialogueData,
            DialogueData.WordReplace[] wordReplace = null, Action onDialogueComplete = null)
        {
            if(dialogueData != null && Instance != null)
            {
                // The callback is added after the sequence starts, because the instance
                // ShowDialogue clears OnDialogueComplete; adding it first would lose it.
                Instance.ShowDialogue(dialogueData.ToDialogueSequence(wordReplace));

                if(onDialogueComplete != null)
                {
                    Instance.OnDialogueComplete += onDialogueComplete.Invoke;
                }
            }

            else
            {
                // Without data or a live instance, the callback runs at once so callers still
                // continue.
                onDialogueComplete?.Invoke();
            }
        }

        public virtual void ShowDialogue(DialogueSequence dialogue, Action onDialogueComplete = null)
        {
            if(dialogue != null)
            {
                ShowDialogue(dialogue);

                if(onDialogueComplete != null)
                {
                    OnDialogueComplete += onDialogueComplete.Invoke;
                }
            }

            else
            {
                onDialogueComplete?.Invoke();
            }
        }

        public virtual void ShowDialogue(DialogueSequence newDialogue)
        {
            // Listeners from an earlier dialogue are dropped and its typing coroutine is stopped
            // before the new sequence starts.
            OnDialogueComplete = null;
            StopAllCoroutines();

            currentDialogue = newDialogue;
            currentDialogueIndex = 0;
            currentIndex = 0;

            if(TextboxPanel != null)
            {
                TextboxPanel.SetActive(true);
            }

            StartDialogueSequence();
            // While the box is open, escape input goes to CloseDialogue.
            Singleton<EscapeHandler>.Instance.Register((int) ESCAPE_PRIORITY.DIALOGUE,
                CloseDialogue);
        }

        protected virtual void Awake()
        {
            // The late copy is destroyed and leaves Instance on the first one.
            if(Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            TextboxPanel.SetActive(false);
        }

        protected virtual void OnDestroy()
        {
            // Unregistered on both disable and destroy, matching the registration made in
            // ShowDialogue.
            Singleton<EscapeHandler>.Instance.UnRegister((int) ESCAPE_PRIORITY.DIALOGUE);
        }

        protected virtual void OnDisable()
        {
            Singleton<EscapeHandler>.Instance.UnRegister((int) ESCAPE_PRIORITY.DIALOGUE);
        }

        /// <summary>
        /// Resumes typing of a line not yet typed in full after the object is re-enabled, since
        /// disabling a MonoBehaviour stops its coroutines.
        /// </summary>
        protected virtual void OnEnable()
        {
            if(dialogueActive && !newDialogueAvailable && !textComplete)
            {
                StartCoroutine(AnimateTextCoroutine());
            }
        }

        protected virtual void StartDialogueSequence()
        {
            dialogueActive = false;
            currentDialogueIndex = 0;
            textComplete = false;

            if(textCompleteIcon != null)
            {
                textCompleteIcon.SetActive(false);
            }

            if(characterImage != null)
            {
                // The sequence needs at least one Dialogue; the image is hidden when the first
                // entry has no sprite.
                characterImage.enabled = currentDialogue.Dialogues[0].Sprite != null;
                characterImage.sprite = currentDialogue.Dialogues[0].Sprite;
            }

            if(Text != null)
            {
                Text.text = string.Empty;
            }

            if(Name != null)
            {
                Name.text = currentDialogue.Dialogues[0].Name;
            }

            if(NameObject != null)
            {
                // The name box is hidden when the speaker name is empty.
                NameObject.SetActive(Name.text != string.Empty);
            }

            // Set before SetDialogue so clicks are accepted from the first character onward.
            dialogueActive = true;
            SetDialogue();
        }

        protected virtual void SetDialogue()
        {
            if(textCompleteIcon != null)
            {
                textCompleteIcon.SetActive(false);
            }

            hasComma = false;
            currentIndex = 0;
            currenNoRichTextIndex = 0;
            newDialogueAvailable = false;

            if(characterImage != null)
            {
                characterImage.sprite = currentDialogue.Dialogues[currentDialogueIndex].Sprite;
                characterImage.enabled = characterImage.sprite != null;
            }

            if(Name != null)
            {
                Name.text = currentDialogue.Dialogues[currentDialogueIndex].Name;
            }

            if(NameObject != null && Name != null)
            {
                NameObject.SetActive(Name.text != string.Empty);
            }

            // Draws the line with nothing typed yet; the coroutine then reveals one character per
            // tick.
            UpdateText();
            StartCoroutine(AnimateTextCoroutine());
        }

        /// <summary>
        /// Moves currentIndex forward over tag markup. If the index falls on the end of an active
        /// element, it jumps to one past End.EndIndex; if it enters an element not yet active, that
        /// element is added and the index jumps to one past Start.EndIndex. Each jump recurses, so
        /// adjacent tags are skipped in one call, and active elements that no longer cover the
        /// index are dropped.
        /// </summary>
        protected virtual void FindRichTextElement(Dialogue dialogue, int index)
        {
            currentIndex = index;

            var inRange = dialogue.RichTextElement.Find(
                a => a.InRange(currentIndex) && !_activeElements.Contains(a));

            var addNewTag = inRange != null;

            // Evaluate __activeElements__ first
            for(int i = 0; i < _activeElements.Count; i++)
            {
                RichTextReader.Element a = _activeElements[i];

                if(a.End.InRange(index))
                {
                    FindRichTextElement(dialogue, a.End.EndIndex + 1);
                    return;
                }

                if(inRange != null && inRange == a)
                {
                    addNewTag = false;
                }

                // The current index is not in range of the current RichText, remove it
                if(!a.InRange(index))
                {
                    // The decrement keeps the loop on the element that moved into this slot.
                    _activeElements.RemoveAt(i--);
                }
            }

            // Add a new tag
            if(addNewTag)
            {
                _activeElements.Add(inRange);
                FindRichTextElement(dialogue, inRange.Start.EndIndex + 1);
            }
        }

        /// <summary>
        /// Builds closing markup for the open elements, newest first: with A opened before B, B's
        /// EndElementName comes before A's, so nested tags close in reverse order.
        /// </summary>
        protected virtual string TextEndElements()
        {
            string toReturn = string.Empty;

            foreach(var item in _activeElements)
            {
                toReturn = item.EndElementName + toReturn;
            }

            return toReturn;
        }

        protected virtual void UpdateText()
        {
            Dialogue dialogue = currentDialogue.Dialogues[currentDialogueIndex];

            if(dialogue.RichTextElement != null)
            {
                FindRichTextElement(dialogue, currentIndex);

                // Joins the typed prefix, the closing names of still-open elements, and the
                // untyped rest of the tag-free text inside a color tag. Both indexes are clamped
                // to their string's length before Substring.
                Text.text = dialogue.Text.Substring(0,
                    Mathf.Clamp(currentIndex, 0, dialogue.Text.Length))
                            + TextEndElements() +
                            "<color=#0000>" + dialogue.NoRichText.Substring(Mathf.Clamp(
                                currenNoRichTextIndex, 0, dialogue.NoRichText.Length))
                            + "</color>";
            }

            else
            {
                // Without elements, the same index splits Text itself; the coroutine stops at
                // Text.Length, so no clamp is used.
                Text.text = dialogue.Text.Substring(0, currentIndex) +
                            "<color=#0000>" + (dialogue.Text.Substring(currentIndex)) +
                            "</color>";
            }
        }

        protected virtual void TextComplete()
        {
            if(textCompleteIcon != null)
            {
                textCompleteIcon.SetActive(true);
            }

            // If entries are left, the next click advances; on the last entry, the next click
            // closes the box.
            if(currentDialogueIndex < currentDialogue.Dialogues.Length - 1)
            {
                newDialogueAvailable = true;
            }

            else
            {
                textComplete = true;
            }
        }

        protected IEnumerator AnimateTextCoroutine()
        {
            // WaitForSecondsRealtime ignores Time.timeScale, so typing continues even when the
            // time scale is 0.
            yield return new WaitForSecondsRealtime(hasComma ? TextCommaRate : TextRate);
            currentIndex++;
            currenNoRichTextIndex++;

            UpdateText();

            if(currentIndex < currentDialogue.Dialogues[currentDialogueIndex].Text.Length)
            {
                Dialogue dialogue = currentDialogue.Dialogues[currentDialogueIndex];

                if(dialogue.RichTextElement != null)
                {
                    // The character at the tag-free index is the next one to appear, so the longer
                    // delay comes just before a comma. Without rich text, both indexes move
                    // together, so Text is read instead.
                    hasComma = dialogue.NoRichText[Mathf.Clamp(currenNoRichTextIndex, 0,
                                   dialogue.NoRichText.Length)]
                               == ',';
                }

                else
                {
                    hasComma = dialogue.Text[
                                   Mathf.Clamp(currenNoRichTextIndex, 0, dialogue.Text.Length)]
                               == ',';
                }

                // Each step starts a fresh coroutine rather than looping; StopAllCoroutines ends
                // the chain.
                StartCoroutine(AnimateTextCoroutine());
            }

            else
            {
                TextComplete();
            }
        }

        public virtual void OnClick()
        {
            if(!dialogueActive)
            {
                return;
            }

            if(newDialogueAvailable)
            {
                currentDialogueIndex++;
                SetDialogue();
            }

            else
            {
                if(textComplete)
                {
                    CloseDialogue();
                }

                else
                {
                    // Skipping ahead sets the indexes one short of the end, so the next coroutine
                    // tick raises them to the full length and calls TextComplete. Example: for
                    // "Hello", currentIndex becomes 4, and the tick makes it 5 so the whole line
                    // shows.
                    currentIndex = currentDialogue.Dialogues[currentDialogueIndex].Text.Length - 1;
                    currenNoRichTextIndex = currentDialogue.Dialogues[currentDialogueIndex]
                                                .NoRichText.Length - 1;
                }
            }
        }

        public virtual void CloseDialogue()
        {
            StopAllCoroutines();
            currentDialogueIndex = 0;
            currentIndex = 0;

            hasComma = false;
            textComplete = false;
            dialogueActive = false;

            if(TextboxPanel != null)
            {
                TextboxPanel.SetActive(false);
            }

            // Listeners stay attached until the next ShowDialogue clears them.
            OnDialogueComplete?.Invoke();

            Singleton<EscapeHandler>.Instance.UnRegister((int) ESCAPE_PRIORITY.DIALOGUE);
        }
    }
}

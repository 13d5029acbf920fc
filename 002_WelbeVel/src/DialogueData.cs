/*
 * Turns a list of authored dialogue entries into a DialogueSequence. For each entry the speaker is
 * looked up in the database and the text term is localized. Word replacements are then applied,
 * and the text is optionally parsed into rich-text elements and optionally split into one Dialogue
 * per sentence. Each produced Dialogue gets the speaker's name and sprite when the lookup finds a
 * character.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using WelbeVel;
using WelbeVel.Pirates.Enums;
using WelbeVel.UI;
using WelbeVel.Upgrading;
using static ActionDialogue;
using ValueType = WelbeVel.Upgrading.ValueType;

[CreateAssetMenu(fileName = "DialogueText", menuName = "Warships/DialogueText", order = 1)]
[Serializable]
public class DialogueData : ScriptableObject
{
    /// <summary>
    /// One literal substring substitution; WordsReplace applies entries in array order.
    /// </summary>
    [Serializable]
    public struct WordReplace
    {
        public string OldValue;
        public string NewValue;
    }
    [Serializable]
    public class DialogueInfo
    {
        [DialogueId]
        public string Character;
        [I2.Loc.TermsPopup]
        public string Text;
        public bool SentenceSplit = true;
        public bool RichText = true;
    }

    [Space]
    public DialogueInfo[] Dialogues;

    /// <summary>
    /// A null wordReplace leaves texts as localized. Entries produce one or more Dialogue objects,
    /// appended in the same order as Dialogues.
    /// </summary>
    public virtual DialogueSequence ToDialogueSequence(WordReplace[] wordReplace = null)
    {
        DialogueSequence result = new DialogueSequence();
        List<Dialogue> dialogues = new List<Dialogue>();
        for (var i = 0; i < Dialogues.Length; ++i)
        {
            var dialogueCharacter = Database.Instance.GetDialogueCharacter(Dialogues[i].Character);
            string String = I2.Loc.ScriptLocalization.Get(Dialogues[i].Text);
            string wordsReplaced = WordsReplace(String, wordReplace);

            Dialogue dialogue = null;
            // Stays null when RichText is off, so no Dialogue from this entry gets rich-text
            // elements or a NoRichText copy.
            List<RichTextReader.Element> elements = null;

            if (Dialogues[i].RichText == true)
            {
                RichTextReader reader = new RichTextReader(wordsReplaced);
                elements = reader.GetElements();
            }
            if (Dialogues[i].SentenceSplit == true)
            {
                // Position in the full text where the current sentence starts; it shifts rich-text
                // element positions so they are relative to that sentence.
                int offset = 0;
                // Either text up to a full-width 。？！, or a run starting at a non-space and ending
                // in . ! ? that is followed by whitespace or the end, or any trailing text left
                // without closing punctuation. For example, "Ahoy! Come here." gives "Ahoy!" and
                // "Come here.".
                Regex sentenceSpliteMatch = new Regex(@"(.*?[。？！])|(\S.+?[.!?])(?=\s+|$)|(\S.*$)");
                // Matches come from the localized text before replacement, and each sentence gets
                // its own replacement pass when its Text is assigned.
                MatchCollection sentenceCount = sentenceSpliteMatch.Matches(String);

                int sentenceAmount = sentenceCount.Count;
                // There are no matches when the text has no non-space character and no full-width
                // stop, so the whole text becomes a single Dialogue.
                if (sentenceAmount > 0)
                {
                    foreach (Match m in sentenceCount)
                    {
                        if (m.Value == string.Empty) continue;

                        dialogue = new Dialogue();
                        if (dialogueCharacter != null)
                        {
                            dialogue.Name = dialogueCharacter.Name;
                            dialogue.Sprite = dialogueCharacter.Sprite;
                        }
                        dialogue.Text = WordsReplace(m.Value, wordReplace);
                        // Sentences containing a full-width stop take the else branch instead:
                        // tags are stripped from Text, and no rich-text elements or offset change
                        // apply.
                        if (!Regex.IsMatch(dialogue.Text, @"(.*?[。？！])"))
                        {
                            if (Dialogues[i].RichText == true)
                            {
                                dialogue.RichTextElement = RichTextReader.ElementsOffset(-offset, elements);
                                dialogue.NoRichText = Regex.Replace(dialogue.Text, @"<.*?>", String.Empty);
                            }
                            // The offset grows by the sentence length plus one for the separating
                            // space. For "Ahoy! Come here." the first sentence "Ahoy!" has length
                            // 5, so the offset becomes 6, which is where "Come" starts.
                            offset += Regex.IsMatch(dialogue.Text, @"(.*?[。？！])") ? dialogue.Text.Length : dialogue.Text.Length + 1;
                        }
                        else
                        {
                            dialogue.Text = Regex.Replace(dialogue.Text, @"<.*?>", String.Empty);
                        }
                        dialogues.Add(dialogue);
                    }
                }
                else
                {
                    dialogue = new Dialogue();
                    if (dialogueCharacter != null)
                    {
                        dialogue.Name = dialogueCharacter.Name;
                        dialogue.Sprite = dialogueCharacter.Sprite;
                    }
                    dialogue.Text = wordsReplaced;
                    if (Dialogues[i].RichText == true)
                    {                        
                        dialogue.RichTextElement = elements;
                        dialogue.NoRichText = Regex.Replace(wordsReplaced, @"<.*?>", String.Empty);
                    }
                    dialogues.Add(dialogue);
                }
            }
            else
            {
                // With splitting off, the whole replaced text is one Dialogue carrying every
                // rich-text element unshifted.
                dialogue = new Dialogue();
                if (dialogueCharacter != null)
                {
                    dialogue.Name = dialogueCharacter.Name;
                    dialogue.Sprite = dialogueCharacter.Sprite;
                }
                dialogue.Text = wordsReplaced;
                if (Dialogues[i].RichText == true)
                {
                    dialogue.RichTextElement = elements;
                    dialogue.NoRichText = Regex.Replace(wordsReplaced, @"<.*?>", String.Empty);
                }
                dialogues.Add(dialogue);
            }
        }
        result.Dialogues = dialogues.ToArray();
        return result;
    }

    /// <summary>
    /// Replacements run in order on the running result, so a later entry sees earlier output: with
    /// A→B then B→C, "A" becomes "C". A null array returns the text unchanged.
    /// </summary>
    protected string WordsReplace(string text, WordReplace[] wordReplace)
    {
        if (wordReplace != null)
        {
            foreach (var word in wordReplace)
            {
                text = text.Replace(word.OldValue, word.NewValue);
            }
        }
        return text;
    }
}

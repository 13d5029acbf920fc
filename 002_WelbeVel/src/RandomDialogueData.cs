/*
 * Builds a dialogue sequence from one randomly chosen entry of this asset. The entry's key is
 * localized through I2 Localization, placeholder words are replaced, and the speaker's name and
 * sprite come from the Database singleton. With SentenceSplit, the localized text is cut into
 * sentences, and each becomes its own Dialogue that DialogueText shows one click at a time;
 * otherwise the whole text is one Dialogue. For rich text, the parsed tag elements and a tag-free
 * copy are attached so the typing animation can step over markup.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

[CreateAssetMenu(fileName = "RandomDialogueText", menuName = "Warships/RandomDialogueText", order = 1)]
[System.Serializable]
public class RandomDialogueData : DialogueData
{
    public override WelbeVel.UI.DialogueSequence ToDialogueSequence(WordReplace[] wordReplace = null)
    {
        WelbeVel.UI.DialogueSequence dialogue = new WelbeVel.UI.DialogueSequence();
        List<WelbeVel.UI.Dialogue> dialogues = new List<WelbeVel.UI.Dialogue>();

        Database.DialogueCharacter character;

        // Random.Range with int arguments excludes the upper bound, so any entry can be picked.
        // Dialogues must not be empty, because Range(0, 0) returns 0 and indexing an empty array
        // throws.
        int rand = Random.Range(0, Dialogues.Length);
        DialogueInfo dialogueInfo = Dialogues[rand];

        character = WelbeVel.Singleton<Database>.Instance.GetDialogueCharacter(dialogueInfo.Character);

        string rawText = I2.Loc.ScriptLocalization.Get(dialogueInfo.Text);
        string text = WordsReplace(rawText, wordReplace);
        WelbeVel.UI.Dialogue cDialogue = null;

        List<RichTextReader.Element> richTextElement = null;

        if(dialogueInfo.RichText)
        {
            // Elements are parsed once from the full replaced text; the per-sentence copies below
            // are shifted from these.
            richTextElement = new RichTextReader(text).GetElements();
        }

        if(dialogueInfo.SentenceSplit)
        {
            // Start index, within the full text, of the next Western-style sentence.
            int last = 0;
            // Matches a sentence ending in a CJK full stop, question or exclamation mark, or a
            // Western sentence ending in . ! ? followed by whitespace or end of text, or any
            // trailing text left without closing punctuation.
            Regex chineseSplit = new Regex("(.*?[。？！])|(\\S.+?[.!?])(?=\\s+|$)|(\\S.*$)");
            // The regex runs on the localized text before word replacement; replacement is applied
            // to each sentence afterwards.
            MatchCollection matches = chineseSplit.Matches(rawText);
            int matchesCount = matches.Count;

            if(matchesCount > 0)
            {
                foreach(Match item in matches)
                {
                    if(item.Value == string.Empty)
                        continue;

                    cDialogue = new WelbeVel.UI.Dialogue();

                    if(character != null)
                    {
                        cDialogue.Name = character.Name;
                        cDialogue.Sprite = character.Sprite;
                    }

                    cDialogue.Text = WordsReplace(item.Value, wordReplace);

                    if(!Regex.IsMatch(cDialogue.Text, "(.*?[。？！])"))
                    {
                        if(dialogueInfo.RichText)
                        {
                            // Shifts the full text's elements by -last so their positions count
                            // from the start of this sentence.
                            cDialogue.RichTextElement = RichTextReader.ElementsOffset(-last, richTextElement);
                            cDialogue.NoRichText = Regex.Replace(cDialogue.Text, "<.*?>", string.Empty);
                        }

                        // In this branch the segment has no CJK mark, so last grows by its length
                        // plus one, for the whitespace the next match skips because its pattern
                        // starts with \S. Example: "Hi there. Go!" gives "Hi there." of length 9,
                        // so last becomes 10, where "Go!" begins.
                        last += Regex.IsMatch(cDialogue.Text, "(.*?[。？！])") ? cDialogue.Text.Length : cDialogue.Text.Length + 1;
                    }

                    else
                    {
                        // CJK sentences get their tags stripped and no RichTextElement, so
                        // DialogueText types them as plain text; last is not advanced for them.
                        cDialogue.Text = Regex.Replace(cDialogue.Text, "<.*?>", string.Empty);
                    }

                    dialogues.Add(cDialogue);
                }
            }

            else
            {
                // No sentence matched, so the whole text becomes a single Dialogue, as in the
                // unsplit case.
                cDialogue = new WelbeVel.UI.Dialogue();

                if(character != null)
                {
                    cDialogue.Name = character.Name;
                    cDialogue.Sprite = character.Sprite;
                }

                cDialogue.Text = text;

                if(dialogueInfo.RichText)
                {
                    cDialogue.RichTextElement = richTextElement;
                    cDialogue.NoRichText = Regex.Replace(rawText, "<.*?>", string.Empty);
                }

                dialogues.Add(cDialogue);
            }
        }

        else
        {
            cDialogue = new WelbeVel.UI.Dialogue();

            if(character != null)
            {
                cDialogue.Name = character.Name;
                cDialogue.Sprite = character.Sprite;
            }

            cDialogue.Text = text;

            if(dialogueInfo.RichText)
            {
                cDialogue.RichTextElement = richTextElement;
                cDialogue.NoRichText = Regex.Replace(rawText, "<.*?>", string.Empty);
            }

            dialogues.Add(cDialogue);
        }

        dialogue.Dialogues = dialogues.ToArray();
        return dialogue;
    }
}

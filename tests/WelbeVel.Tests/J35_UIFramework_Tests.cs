/*
 * Tests the UI framework pieces: escape callbacks picked by priority, the menu manager's escape
 * from a global start menu, dialogue text split into sentences with rich-text tags tracked by
 * index, the typing dialogue box and its single instance, and a toggle group telling its rows
 * apart. Objects are built inactive, given the references their scene would hold, then activated,
 * so their start-up code runs on a complete setup. FrameLoop steps frames and InputSimulation
 * presses keys, so input is handled as it would be in a running frame.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.UI;
using Xunit;

namespace WelbeVel.Tests
{
    public class J35_UIFramework_Tests : GameTest
    {
        [Fact]
        public void EscapeRunsOnlyTheCallbackWithTheLowestPriority()
        {
            var calls = new List<string>();
            // One shared handler; its registrations stay until UnRegister removes them.
            var escape = EscapeHandler.Instance;
            escape.Register(5, () => calls.Add("menu"));
            // Two callbacks at priority 1: only the first one registered runs.
            escape.Register(1, () => calls.Add("popup"));
            escape.Register(1, () => calls.Add("second popup"));
            escape.Register(9, () => calls.Add("pause"));

            InputSimulation.PressKey(KeyCode.Escape);
            FrameLoop.Step();
            // A second frame after one press adds no call, so each press runs a callback once.
            FrameLoop.Step();
            Assert.Equal(new[] { "popup" }, calls);

            // Removes both priority-1 callbacks, since the next press runs "menu" and not "second
            // popup".
            escape.UnRegister(1);
            InputSimulation.PressKey(KeyCode.Escape);
            FrameLoop.Step();
            Assert.Equal(new[] { "popup", "menu" }, calls);

            escape.UnRegister(5);
            escape.UnRegister(9);
            // Nothing is registered any more, so a direct call runs no callback.
            escape.HandleEscapePress();
            Assert.Equal(2, calls.Count);
        }

        [Fact]
        public void EscapeOnAGlobalStartMenuOpensTheQuitMenu()
        {
            var go = new GameObject("Menus");
            go.SetActive(false);
            var menus = go.AddComponent<MenuManager>();
            // Global menus as GlobalMenuData.CreateMenu makes them: id "Global/<name>", name "<name>".
            menus.Menus = new List<MenuInfo>();
            // Ids follow "Global/<name>", which StartupMenu and QuitMenu below refer to.
            foreach (string name in new[] { "Main", "Quit" })
            {
                menus.Menus.Add(new MenuInfo { Id = "Global/" + name, Name = name, MenuRect = new GameObject(name).transform,
                    SiblingIndex = new SiblingIndexInfo(), CanvasSorting = new CanvasSorting() });
            }
            menus.StartupMenu = "Global/Main";
            menus.QuitMenu = "Global/Quit";
            go.SetActive(true);
            // The startup menu becomes current after one frame.
            FrameLoop.Step();
            Assert.Equal("Global/Main", menus.CurrentMenu.Id);

            InputSimulation.PressKey(KeyCode.Escape);
            FrameLoop.Step();
            Assert.Equal("Global/Quit", menus.CurrentMenu.Id);
        }

        [Fact]
        public void DialogueSplitsIntoSentencesAndKeepsRichTextTagsAtTheirPlaceInEachSentence()
        {
            var data = ScriptableObject.CreateInstance<DialogueData>();
            data.Dialogues = new[]
            {
                new DialogueData.DialogueInfo { Character = "Nobody", Text = "Ahoy! Come <b>here</b> now." },
                new DialogueData.DialogueInfo { Character = "Nobody", Text = "No <i>end", SentenceSplit = true },
            };

            // "Ahoy! Come <b>here</b> now." splits after "!", and "No <i>end" has no sentence end,
            // which gives 3 dialogues.
            Dialogue[] dialogues = data.ToDialogueSequence().Dialogues;

            Assert.Equal(3, dialogues.Length);
            Assert.Equal("Ahoy!", dialogues[0].Text);
            Assert.Equal("Come <b>here</b> now.", dialogues[1].Text);
            Assert.Equal("Come here now.", dialogues[1].NoRichText);
            var bold = Assert.Single(dialogues[1].RichTextElement);
            Assert.Equal("b", bold.Start.Name);
            // Indices refer to the tagged Text, not NoRichText: "Come " is 5 characters, so <b>
            // starts at 5 and </b> at 5 + 3 + 4 = 12.
            Assert.Equal(5, bold.Start.StartIndex);
            Assert.Equal(dialogues[1].Text.IndexOf("</b>"), bold.End.StartIndex);

            // No sentence end: the whole text is one dialogue; an unclosed tag is not an element.
            Assert.Equal("No <i>end", dialogues[2].Text);
            // <i> is never closed, so no element is recorded for it.
            Assert.Empty(dialogues[2].RichTextElement);

            // A last sentence without closing punctuation stays as a dialogue of its own.
            data.Dialogues = new[] { new DialogueData.DialogueInfo { Character = "Nobody", Text = "Land ho! Drop anchor" } };
            dialogues = data.ToDialogueSequence().Dialogues;
            // "Land ho!" ends a sentence and the unpunctuated rest becomes the second dialogue.
            Assert.Equal(2, dialogues.Length);
            Assert.Equal("Drop anchor", dialogues[1].Text);
        }

        /// <summary>The dialogue box with its serialized references set as the scene would hold them.</summary>
        private class SceneDialogueText : DialogueText
        {
            public string Shown { get { return Text.text; } }

            public static SceneDialogueText Make()
            {
                var go = new GameObject("DialogueBox");
                go.SetActive(false);
                var box = go.AddComponent<SceneDialogueText>();
                box.Text = new GameObject("Text").AddComponent<UnityEngine.UI.Text>();
                box.TextboxPanel = new GameObject("Panel");
                go.SetActive(true);
                return box;
            }
        }

        /// <summary>
        /// One line from one character; richText sets the line's RichText flag.
        /// </summary>
        private static DialogueData Say(string text, bool richText = true)
        {
            var data = ScriptableObject.CreateInstance<DialogueData>();
            data.Dialogues = new[] { new DialogueData.DialogueInfo { Character = "Nobody", Text = text, RichText = richText } };
            return data;
        }

        [Fact]
        public void DialogueBox_ASecondCopyGoesAndTheFirstStillShows_ALineReplacedInsideATagIsTypedToTheEnd()
        {
            var first = SceneDialogueText.Make();
            // The second box is made only to check that it gives way and the first stays the
            // Instance.
            SceneDialogueText.Make();
            FrameLoop.Step();
            Assert.Same(first, DialogueText.Instance);

            DialogueText.ShowDialogue(Say("<b>Ahoy there</b>, friend."));
            // Three frames leave the first line part typed, so the next call replaces it while
            // typing is inside the <b> tag.
            FrameLoop.Run(3);
            bool closed = false;
            DialogueText.ShowDialogue(Say("<i>Hi there, mate</i>."), null, () => closed = true);
            // Sixty frames are enough to type the italic line to its end, so the click below
            // closes the box and runs its callback.
            FrameLoop.Run(60);
            first.OnClick();
            Assert.True(closed);
        }

        [Fact]
        public void DialogueBox_NestedTagsOpenWholeAndCloseInnermostFirst()
        {
            var box = SceneDialogueText.Make();
            bool closed = false;
            DialogueText.ShowDialogue(Say("<color=red><b>Hi</b> you</color>."), null, () => closed = true);
            FrameLoop.Step();
            // After one frame only "H" shows: the open tags are repeated whole, closed innermost
            // first, and the rest of the text is kept in a color with zero alpha.
            Assert.Equal("<color=red><b>H</b></color><color=#0000>i you.</color>", box.Shown);
            FrameLoop.Run(20);
            box.OnClick();
            Assert.True(closed);
        }

        [Fact]
        public void DialogueBox_ReEnabledAfterTheLineIsTyped_ShowsItAsItWas()
        {
            var box = SceneDialogueText.Make();
            DialogueText.ShowDialogue(Say("Ahoy!", false));
            FrameLoop.Run(10);
            string typed = box.Shown;

            // Console output is captured while the box is toggled, to find logged exceptions; the
            // original writer is put back in finally.
            var log = new System.IO.StringWriter();
            System.IO.TextWriter console = System.Console.Out;
            System.Console.SetOut(log);
            try
            {
                box.gameObject.SetActive(false);
                box.gameObject.SetActive(true);
                FrameLoop.Run(3);
            }
            finally
            {
                System.Console.SetOut(console);
            }

            Assert.DoesNotContain("Exception", log.ToString());
            // The text typed before disabling is shown unchanged after enabling.
            Assert.Equal(typed, box.Shown);
        }

        [Fact]
        public void RowsCopiedFromOnePrefab_AClickRunsOnlyItsOwnRowsHandler()
        {
            var prefab = new GameObject("Row").AddComponent<UIButton>();
            var list = new GameObject("List");
            list.SetActive(false);
            var group = list.AddComponent<UIToggleGroup>();
            // Three copies of one prefab; each row's click reports its index in UIButtons.
            group.UIButtons = new[] { Object.Instantiate(prefab, list.transform), Object.Instantiate(prefab, list.transform), Object.Instantiate(prefab, list.transform) };
            list.SetActive(true);
            var selected = new List<int>();
            group.OnSelected = selected.Add;

            // Clicking the second row reports index 1 and nothing for the other rows.
            group.UIButtons[1].onClick.Invoke();

            Assert.Equal(new[] { 1 }, selected);
        }
    }
}

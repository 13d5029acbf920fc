/*
 * Tests the language picker and localised location names. Pickers are built on an inactive object
 * holding a toggle group with one button per language and are then activated. The tests check that
 * the current language's button is selected, that a change is announced once, and that a tap
 * switches the language. They also check that the chosen language is kept for the same data folder
 * but not for another. Tests that change the current language restore it in a finally block.
 */
using I2.Loc;
using UnityEngine;
using WelbeVel.Pirates.Enums;
using WelbeVel.UI;
using Xunit;

namespace WelbeVel.Tests
{
    /// <summary>J37 Localisation: the language picker and the localised gameplay names.</summary>
    public class J37_Localisation_Tests : GameTest
    {
        [Fact]
        public void LanguagePicker_SelectsTheCurrentLanguageAndAnnouncesAChange()
        {
            // Kept so the finally block can put the language back for later tests.
            string before = LocalizationManager.CurrentLanguage;
            LocalizationManager.CurrentLanguage = "French";
            int announced = 0;
            // Held in a variable so the same delegate can be removed in the finally block.
            EventManager.Event onChanged = () => announced++;
            EventManager.OnLanguageChanged += onChanged;
            try
            {
                var go = new GameObject("Languages");
                go.SetActive(false);
                var group = go.AddComponent<UIToggleGroup>();
                group.UIButtons = new[] { LanguageButton("English"), LanguageButton("French") };
                var picker = go.AddComponent<OnLanguageChanged>();
                go.SetActive(true);

                // French is the current language and the button at index 1, so activation selects
                // index 1.
                Assert.Equal(1, group.SelectedIndex);
                picker.LanguageChanged();
                // One direct call to LanguageChanged gives exactly one announcement.
                Assert.Equal(1, announced);
            }
            finally
            {
                EventManager.OnLanguageChanged -= onChanged;
                LocalizationManager.CurrentLanguage = before;
            }
        }

        [Fact]
        public void LocationNames_IslandsInCapitalsSettlementsAsTranslated()
        {
            // Settlement names are expected as translated, while the island names below are
            // expected in upper case.
            Assert.Equal(ScriptLocalization.Get("General/Havana"), GetGameplayNames.GetLocationName(LocationID.Settlement_Havanna));
            Assert.Equal(ScriptLocalization.Get("General/Cuba").ToUpper(), GetGameplayNames.GetLocationName(LocationID.Island_Cuba));
            Assert.Equal(ScriptLocalization.Get("General/EasterIsland").ToUpper(), GetGameplayNames.GetLocationName(LocationID.Island_Easter));
        }

        [Fact]
        public void TappingALanguageButton_SwitchesTheLanguage_AndTheNextRunStartsInIt()
        {
            string before = LocalizationManager.CurrentLanguage;
            LocalizationManager.CurrentLanguage = "English";
            try
            {
                var go = new GameObject("Languages");
                go.SetActive(false);
                var group = go.AddComponent<UIToggleGroup>();
                group.UIButtons = new[] { LanguageButton("English"), LanguageButton("French") };
                go.AddComponent<OnLanguageChanged>();
                go.SetActive(true);
                // The button at index 1 carries the SetLanguage set to French.
                var french = group.UIButtons[1];
                french.onClick.AddListener(french.GetComponent<SetLanguage>().ApplyLanguage); // the button's inspector hook

                french.onClick.Invoke();

                Assert.Equal("French", LocalizationManager.CurrentLanguage);
                // The selection follows the new language to index 1 without a further call.
                Assert.Equal(1, group.SelectedIndex);

                Application.Quit(); // the player closes the game
                // Points the persistent data path at a subfolder "other", so the reset run reads
                // data where no language was saved.
                System.Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", System.IO.Path.Combine(DataPath, "other"));
                FrameLoop.Reset(); // a first run on another device's data starts in English
                Assert.Equal("English", LocalizationManager.CurrentLanguage);
                // Restoring the path before the second reset makes that run read the folder where
                // French was chosen.
                System.Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
                FrameLoop.Reset(); // the next run on this data folder starts in the language picked
                Assert.Equal("French", LocalizationManager.CurrentLanguage);
            }
            finally
            {
                LocalizationManager.CurrentLanguage = before;
            }
        }

        /// <summary>
        /// Creates a button object carrying a SetLanguage set to the given name and returns its
        /// UIButton, so tests can reach SetLanguage through GetComponent.
        /// </summary>
        private static UIButton LanguageButton(string language)
        {
            var go = new GameObject(language);
            go.AddComponent<SetLanguage>()._Language = language;
            return go.AddComponent<UIButton>();
        }
    }
}

// Stand-in for I2 Localization's I2.Loc.LocalizationManager: the current language, kept in PlayerPrefs so a start is in the language picked last, and term lookup; with no language source in the project a term translates to itself.
using UnityEngine;

namespace I2.Loc
{
    public static partial class LocalizationManager
    {
        public delegate void OnLocalizeCallback();

        /// <summary>Raised when the language changes, so texts can localize again.</summary>
        public static event OnLocalizeCallback OnLocalizeEvent;

        private const string LanguageKey = "CurrentLanguage";

        // Read from PlayerPrefs on first use in a run; a reset of the frame loop starts the application again.
        private static string _currentLanguage;

        static LocalizationManager()
        {
            FrameLoop.Resetting += () => _currentLanguage = null;
        }

        /// <summary>
        /// The language in use: the one picked last on this device, or English (the project's terms are written in
        /// English, and they are what GetTranslation hands back). Setting a different one keeps it and raises
        /// OnLocalizeEvent.
        /// </summary>
        public static string CurrentLanguage
        {
            get
            {
                if (_currentLanguage == null)
                {
                    _currentLanguage = PlayerPrefs.GetString(LanguageKey, "English");
                }
                return _currentLanguage;
            }
            set
            {
                if (CurrentLanguage == value)
                {
                    return;
                }
                _currentLanguage = value;
                PlayerPrefs.SetString(LanguageKey, value);
                if (OnLocalizeEvent != null)
                {
                    OnLocalizeEvent();
                }
            }
        }

        /// <summary>The translation of Term in the current language: the term itself, as no language source is loaded.</summary>
        public static string GetTranslation(string Term)
        {
            return Term;
        }
    }
}

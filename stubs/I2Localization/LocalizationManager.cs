// Stand-in for I2 Localization's I2.Loc.LocalizationManager: the current language and term lookup; with no language source in the project a term translates to itself.
namespace I2.Loc
{
    public static partial class LocalizationManager
    {
        public delegate void OnLocalizeCallback();

        /// <summary>Raised when the language changes, so texts can localize again.</summary>
        public static event OnLocalizeCallback OnLocalizeEvent;

        // The project's terms are written in English, and they are what GetTranslation hands back.
        private static string _currentLanguage = "English";

        /// <summary>The language in use; setting a different one raises OnLocalizeEvent.</summary>
        public static string CurrentLanguage
        {
            get { return _currentLanguage; }
            set
            {
                if (_currentLanguage == value)
                {
                    return;
                }
                _currentLanguage = value;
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

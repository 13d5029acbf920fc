// Stand-in for I2 Localization's I2.Loc.SetLanguage: a component naming the language its button stands for; the button calls ApplyLanguage.
using UnityEngine;

namespace I2.Loc
{
    public partial class SetLanguage : MonoBehaviour
    {
        public string _Language;

        /// <summary>Makes _Language the current language (which raises OnLocalizeEvent when it changes).</summary>
        public void ApplyLanguage()
        {
            LocalizationManager.CurrentLanguage = _Language;
        }
    }
}

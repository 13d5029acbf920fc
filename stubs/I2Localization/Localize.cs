// Stand-in for I2 Localization's I2.Loc.Localize: a component that puts its term's translation into the Text beside it, again whenever the language changes.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public partial class Localize : MonoBehaviour
    {
        public string mTerm;

        public void SetTerm(string primary)
        {
            mTerm = primary;
            OnLocalize();
        }

        private void OnEnable()
        {
            LocalizationManager.OnLocalizeEvent += OnLocalize;
            OnLocalize();
        }

        private void OnDisable()
        {
            LocalizationManager.OnLocalizeEvent -= OnLocalize;
        }

        private void OnLocalize()
        {
            Text text = GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(mTerm))
            {
                text.text = LocalizationManager.GetTranslation(mTerm);
            }
        }
    }
}

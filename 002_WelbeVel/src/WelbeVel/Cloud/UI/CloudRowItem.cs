using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;

namespace WelbeVel.Cloud.UI
{
    /// <summary>
    /// One row of the cloud save list. CloudSettingsMenu fills the device and time texts and wires
    /// the button; SetData hands the row its save, and subclasses show more of it in SetUI.
    /// </summary>
    public class CloudRowItem : MonoBehaviour
    {
        public Text DeviceText;
        public Text LastModifiedTimeText;
        public UIButton Button;

        public virtual void Awake()
        {
            if (Button == null)
                Button = GetComponent<UIButton>();
        }

        /// <summary>
        /// The base row shows no more than the menu's texts; subclasses read the save here.
        /// </summary>
        public virtual void SetData(SaveMeta meta)
        {
        }

        /// <summary>
        /// The base row shows only the texts the menu sets.
        /// </summary>
        protected virtual void SetUI()
        {
        }

        /// <summary>
        /// A selected row is the current game's save (or the placeholder), shown as selected.
        /// </summary>
        public void SetSelected(bool selected)
        {
            Button.Selected = selected;
        }

        /// <summary>
        /// Turns the row into a placeholder: the time text is hidden and the button stops reacting.
        /// </summary>
        public void DisableUI()
        {
            if (LastModifiedTimeText != null)
                LastModifiedTimeText.gameObject.SetActive(false);
            Button.enabled = false;
        }
    }
}

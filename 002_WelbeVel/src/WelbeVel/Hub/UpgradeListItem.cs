/*
 * Each setter does nothing when its UI element is unassigned, so a row prefab may leave out any of
 * the texts or the icon.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.Hub
{
    /// <summary>
    /// List row for a stats upgrade (sails): name, description, icon and the boosts it gives.
    /// </summary>
    public class UpgradeListItem : BuySelectListItem
    {
        [Header("Upgrade info")]
        public Text NameText;
        public Text DescriptionText;
        public Text ItemDescriptionText;
        public Image IconImage;

        public void SetName(string value)
        {
            if (NameText != null)
                NameText.text = value;
        }

        public void SetDescription(string value)
        {
            if (DescriptionText != null)
                DescriptionText.text = value;
        }

        /// <summary>
        /// One line per boost, e.g. "Speed x1.2".
        /// </summary>
        public void SetItemDescription(Boost[] boosts)
        {
            if (ItemDescriptionText == null)
                return;

            var builder = new StringBuilder();
            if (boosts != null)
            {
                foreach (var boost in boosts)
                {
                    if (boost == null) continue;
                    // The separator goes only before the second and later boosts, so there is no
                    // trailing newline, and a skipped null boost leaves no blank line.
                    if (builder.Length > 0) builder.Append('\n');
                    // "0.##" keeps at most two decimals and drops trailing zeros: 1.5 gives
                    // "x1.5", 2 gives "x2", 1.256 gives "x1.26".
                    builder.Append(boost.Type).Append(" x").Append(boost.Value.ToString("0.##"));
                }
            }
            // A null or empty boosts array clears the text.
            ItemDescriptionText.text = builder.ToString();
        }

        public void SetIcon(Sprite icon)
        {
            if (IconImage != null)
                IconImage.sprite = icon;
        }
    }
}

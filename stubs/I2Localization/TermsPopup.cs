// Stand-in for I2 Localization's I2.Loc.TermsPopup: an inspector attribute marking a string field as a term; nothing at run time.
using UnityEngine;

namespace I2.Loc
{
    public partial class TermsPopup : PropertyAttribute
    {
    }
}

// Stand-in for I2 Localization's I2.Loc.SetLanguage: a component naming the language its button stands for.
using UnityEngine;

namespace I2.Loc
{
    public partial class SetLanguage : MonoBehaviour
    {
        public string _Language;
    }
}

/*
 * Push-notification reward under the key "LegendaryShip", whose name is an inspector-chosen I2
 * Localization term.
 */
using UnityEngine;

namespace WelbeVel.PushNotificationRewards {
    public class PushLegendaryShipSpawn : PushReward
    {
        [I2.Loc.TermsPopup]
        [SerializeField]
        protected string _name;

        public override string Key => "LegendaryShip";

        /// <summary>
        /// Ignores both arguments and returns the same serialized term for every call.
        /// </summary>
        public override string GetName(string key, string value)
        {
            return _name;
        }

        public override void ClaimReward(Vector3 UILocation, string value, string key = "", System.Action onComplete = null)
        {
        }
    }
}

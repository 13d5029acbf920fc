/*
 * Player version of the Status panel, which listens to EventManager for player registration,
 * health and crew changes while enabled. Awake shows a full health bar. OnEnable labels the ship
 * with its custom name, or with the ship type's display name if no custom name is set.
 * Registration writes the account level to every Level text.
 */
using UnityEngine;
using WelbeVel.UI;
using UnityEngine.UI;
using DG.Tweening;

namespace WelbeVel.UI
{
    public class PlayerStatus : Status
    {
        private Player player;
        public Text ShipNamePlate;

        protected override void Awake()
        {
            base.Awake();
            // An input of 1 stays 1 after the base class squares it, so the bar starts full.
            HealthChanged(1f);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            EventManager.OnRegisterPlayer += OnRegisterPlayer;
            EventManager.OnPlayerHealthChanged += HealthChanged;
            EventManager.OnPlayerCrewChanged += CrewChanged;

            if (ShipNamePlate != null)
            {
                string shipname = Account.Instance.CurrentShipSaveData.CustomName;

                // Only null falls back to the ship type's name; an empty custom name is shown as
                // is.
                if (shipname == null)
                    shipname = Account.Instance.CurrentPlayerShipData.UIFriendlyName;

                ShipNamePlate.text = shipname;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            EventManager.OnRegisterPlayer -= OnRegisterPlayer;
            EventManager.OnPlayerHealthChanged -= HealthChanged;
            EventManager.OnPlayerCrewChanged -= CrewChanged;

        }

        protected void OnRegisterPlayer(Transform trans)
        {
            player = trans.GetComponent<Player>();

            for (int i = 0; i < Level.Length; i++)
            {
                // Displays the stored level plus one, so a stored 0 reads as 1.
                Level[i].text = (Account.Instance.Level + 1).ToString();
            }
        }

        /// <summary>
        /// Reads crew from the account save data rather than from event arguments. It is a separate
        /// overload from the base CrewChanged(float, int), not an override.
        /// </summary>
        protected virtual void CrewChanged()
        {
            int crew = Account.Instance.CurrentShipSaveData.CurrentCrew;
            int maxCrew = Account.Instance.CurrentPlayerShipData.MaxCrew;

            // A fraction for the fill, e.g. 6 of 8 crew gives 0.75.
            float healthValue = (float)crew / (float)maxCrew;

            for (int i = 0; i < CrewBar.Length; i++)
            {
                if (CrewBar[i] != null)
                {
                    CrewBar[i].DOFillAmount(healthValue, 0.5f);
                }
            }

            for (int i = 0; i < CrewText.Length; i++)
            {
                if (CrewText[i] != null)
                {
                    CrewText[i].text = string.Format("{0}: {1}/{2}", I2.Loc.ScriptLocalization.Get("Header/Crew"), crew, maxCrew);
                }
            }
        }
    }
}

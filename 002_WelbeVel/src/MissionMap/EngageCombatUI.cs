using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.UI;

namespace MissionMap
{
    /// <summary>
    /// The pre-battle panel shown when an enemy ship catches the player on the sea map: the enemy's
    /// name and level, a battle button and an escape button. Like StartMainQuestUI it opens under
    /// the "EngageCombatUI" menu key.
    /// </summary>
    public class EngageCombatUI : MonoBehaviour
    {
        [SerializeField]
        protected UIButton _battleButton;
        [SerializeField]
        protected UIButton _escapeButton;
        [SerializeField]
        protected Text _shipNameText;
        [SerializeField]
        protected Text _shipLevelText;
        [SerializeField]
        protected GameObject _panel;

        public EventManager.Event OnEngageCombat;
        public EventManager.Event OnEscapeCombat;

        protected EnemyShipData _shipData;

        protected virtual void Awake()
        {
            if (_battleButton != null)
            {
                _battleButton.onClick.AddListener(OnBattleClick);
            }
            if (_escapeButton != null)
            {
                _escapeButton.onClick.AddListener(OnEscapeClick);
            }
        }

        /// <summary>
        /// Shows the enemy of the map ship that started the combat.
        /// </summary>
        public void StartCombat(Transform ship)
        {
            MapShip mapShip = ship != null ? ship.GetComponent<MapShip>() : null;
            Show(mapShip != null ? mapShip.ShipData : PlayerData.CurrentEnemy);
        }

        /// <summary>
        /// Shows an enemy that has no ship on the map; it becomes the enemy of the next battle.
        /// </summary>
        public void StartCombat(EnemyShipData shipData)
        {
            PlayerData.CurrentEnemy = shipData;
            Show(shipData);
        }

        protected virtual void Show(EnemyShipData shipData)
        {
            _shipData = shipData;
            if (_panel != null)
            {
                _panel.SetActive(true);
                MenuManager.Instance.AddMenusToHistory(_panel.transform, "EngageCombatUI");
            }
            if (shipData != null)
            {
                if (_shipNameText != null)
                {
                    _shipNameText.text = shipData.LocalisedName ? I2.Loc.ScriptLocalization.Get(shipData.Name) : shipData.Name;
                }
                if (_shipLevelText != null)
                {
                    _shipLevelText.text = shipData.Level.ToString();
                }
            }
        }

        protected virtual void OnBattleClick()
        {
            if (_shipData != null)
            {
                PlayerData.CurrentEnemy = _shipData;
            }
            if (OnEngageCombat != null)
            {
                OnEngageCombat();
            }
        }

        protected virtual void OnEscapeClick()
        {
            MenuManager.Instance.CloseMenu("EngageCombatUI");
            if (_panel != null)
            {
                _panel.SetActive(false);
            }
            if (OnEscapeCombat != null)
            {
                OnEscapeCombat();
            }
        }
    }
}

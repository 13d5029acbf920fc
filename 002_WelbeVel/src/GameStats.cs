/*
 * Tracks session statistics as a static instance. It listens for player registration and kill
 * events from Awake until OnDestroy. It derives damage taken from the registered player's health.
 */
using UnityEngine;

public class GameStats : MonoBehaviour
{

    public static GameStats Instance;

    public float TotalPickedUpCash;
    public float TotalPickedUpGold;
    public int UnitsDestroyed;

    /// <summary>
    /// Damage is start health minus current health, rounded: 100 - 62.6 gives 37. The result is
    /// zero with no player or no Health component.
    /// </summary>
    public int DamageCost
    {
        get
        {
            if(player == null)
                return 0;
            Health h = player.GetComponent<Health>();
            if(h != null)
                return Mathf.RoundToInt(h.StartHealth - h.CurrentHealth);
            
            return 0;
        }
    }
    [HideInInspector]
    public Player player;
    // Use this for initialization
    void Awake()
    {
        Instance = this;

        EventManager.OnRegisterPlayer += RegisterPlayer;

        EventManager.OnEnemyKilled += OnEnemyKilledCounter;

        // Ally kills share the same counter, but only ships carrying EnemyShipData add to it.
        EventManager.OnAllyKilled += OnEnemyKilledCounter;
    }

    void RegisterPlayer(Transform trans)
    {
        player = trans.GetComponent<Player>();
    }

    void OnDestroy()
    {
        EventManager.OnEnemyKilled -= OnEnemyKilledCounter;

        EventManager.OnAllyKilled -= OnEnemyKilledCounter;

        EventManager.OnRegisterPlayer -= RegisterPlayer;
    }

    void OnEnemyKilledCounter(Transform trans)
    {
        CharacterShip ship = trans.GetComponent<CharacterShip>();

        if(ship != null && ship.Data is EnemyShipData)
        {
            EnemyShipData data = (EnemyShipData) ship.Data;
            if(data != null)
            {
                // Adds the ship's reward value rather than one per kill.
                UnitsDestroyed += data.DestructionReward;
            }
        }
    }
}

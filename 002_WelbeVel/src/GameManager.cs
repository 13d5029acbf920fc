using UnityEngine;

/// <summary>
/// The battle scene's manager. It exists only while a battle scene is loaded (Instance is null
/// otherwise) and holds that battle's state: the player's ship and whether the victory treasure
/// has already been handled.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    [SerializeField]
    private GameObject player;

    /// <summary>
    /// Set once the treasure chest after a victory has been offered, so it is offered once per
    /// battle.
    /// </summary>
    public bool TreasureHandled { get; set; }

    /// <summary>
    /// The player's ship. When the scene does not name it, the object carrying the Player
    /// component is used.
    /// </summary>
    public GameObject Player
    {
        get
        {
            if (player == null)
            {
                Player found = FindObjectOfType<Player>();
                if (found != null)
                    player = found.gameObject;
            }
            return player;
        }
    }

    void Awake()
    {
        Instance = this;

        foreach (var quest in WelbeVel.Quests.QuestManager.Quests)
        {
            quest?.QuestData.EnterBattleMap();
        }
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }
}

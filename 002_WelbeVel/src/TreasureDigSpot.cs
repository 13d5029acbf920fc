using UnityEngine;

/// <summary>
/// The dig spot of a hidden-treasure scene. Each physics step it measures the player's distance to
/// it and raises the hot/cold band (EventManager.TreasureFarDistance, TreasureMediumDistance or
/// TreasureCloseDistance; HiddenTreasureMission acts on a change of band), and PlayerTreasureEnter or
/// PlayerTreasureExit when the player comes within DigDistance or leaves it, which shows or hides
/// the dig button.
/// </summary>
public class TreasureDigSpot : MonoBehaviour
{
    [Tooltip("Within this distance the player can dig")]
    public float DigDistance = 45f;
    [Tooltip("Within this distance the cue is close")]
    public float CloseDistance = 140f;
    [Tooltip("Within this distance the cue is medium, beyond it far")]
    public float MediumDistance = 300f;

    private Transform player;
    private bool playerInside;

    private void FixedUpdate()
    {
        if (player == null)
        {
            GameObject playerObject = GameObject.FindWithTag("Player");
            if (playerObject == null)
            {
                return;
            }
            player = playerObject.transform;
        }

        float distance = Vector3.Distance(player.position, transform.position);

        if (distance <= CloseDistance)
        {
            EventManager.TreasureCloseDistance();
        }
        else if (distance <= MediumDistance)
        {
            EventManager.TreasureMediumDistance();
        }
        else
        {
            EventManager.TreasureFarDistance();
        }

        if (playerInside != distance <= DigDistance)
        {
            playerInside = !playerInside;
            if (playerInside)
            {
                EventManager.PlayerTreasureEnter();
            }
            else
            {
                EventManager.PlayerTreasureExit();
            }
        }
    }
}

using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The ship base of every computer-controlled ship, between CharacterShip and Enemy. The AI steers
/// it over the nav mesh with the NavMeshAgent on the ship.
/// </summary>
public class EnemyShip : CharacterShip
{
    private NavMeshAgent navigator;

    /// <summary>
    /// The ship's NavMeshAgent, on the ship itself or below it.
    /// </summary>
    public NavMeshAgent Navigator
    {
        get
        {
            if (navigator == null)
            {
                navigator = GetComponent<NavMeshAgent>();
                if (navigator == null)
                    navigator = GetComponentInChildren<NavMeshAgent>();
            }
            return navigator;
        }
    }
}

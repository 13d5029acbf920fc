/*
 * Swaps a structure's alive visuals for its destroyed ones and disables its colliders on death.
 */
using UnityEngine;

public class StructureDeath : Death
{
    public GameObject AliveState;
    public GameObject DestroyedState;

    public override void DoDeath()
    {
        DisableColliders();
        AliveState.SetActive(false);
        DestroyedState.SetActive(true);
    }
}

/*
 * A map ship flagged as an ally that always pursues. It spawns its mesh on the Ally layer with no
 * faction, then turns off every child collider before setting sail.
 */
using UnityEngine;
using WelbeVel.Pirates.Enums;

public class AllyMapShip : MissionMap.MapShip
{
    protected override void OnEnable()
    {
        this.SetShipActive(true);
        this.SetAlly(true);
        this.AlwaysPersue = true;
    }
    /// <summary>
    /// Only deactivates the ship, because the ally and pursue flags are set again on each enable.
    /// </summary>
    protected override void OnDisable()
    {
        this.SetShipActive(false);
    }

    public void SpawnShip(string ID)
    {
        this.SpawnMesh(ID, LayerMask.NameToLayer("Ally"), Factions.None);

        Collider[] colliders = GetComponentsInChildren<Collider>();

        for (int i = 0; i < colliders.Length; i++)
            colliders[i].enabled = false;

        this.ForceScale(true);
        StartCoroutine(SetSails());
    }
}

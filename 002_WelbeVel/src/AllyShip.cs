/*
 * Lets an Enemy-derived ship serve as an ally: Start registers it as an ally before spawning it by
 * ShipType name.
 */
using UnityEngine;

public class AllyShip : Enemy
{
    protected override void Start()
    {
        EventManager.RegisterAlly(transform);
        SpawnShip(this.ShipType.ToString());
    }

    protected override void SetShipLayer(GameObject go)
    {
        WelbeVel.Utility.UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer("Ally"), -1);
    }
}

/*
 * Defines an asset type in the editor's Create menu that holds an enemy ship's destruction reward,
 * attack values and base stats.
 */
using UnityEngine;

[System.Serializable,CreateAssetMenu(fileName ="EnemyShipData", menuName = "Warships/EnemyShipData", order = 1)]
public class EnemyShipData : ShipDataObject
{
    [Header("Enemy Info")]
    public int DestructionReward;

    [Header("Damage")]
    public float Damage;
    public float FireRate;
    public float Range;

    [Header("Stats")]
    public float Health;
    public float Speed;
    public float Crew;
}

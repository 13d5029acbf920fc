/*
 * Defines an asset type in the editor's Create menu that holds two Gun references.
 */
using UnityEngine;

[System.Serializable, CreateAssetMenu(fileName = "GunModifiere", menuName = "Warships/Hub/GunModifiere", order = 1)]
public class GunModifiere : StatsModifiere
{
    [Header("Guns Modifiere")]
    public Gun GunMesh;
    public Gun BelowDeckGunMesh;
}

/*
 * Stats modifier asset that adds one material reference to the inherited boost data.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "SailsModifiere",menuName = "Warships/Hub/SailsModifiere", order = 1)]
public class SailsModifiere : StatsModifiere
{
	public Material OverrideSailMaterial;
}

/*
 * Asset holding a projectile's display text, type, shell and hit-effect prefabs, and hub shop data
 * such as price, icon and required shop level.
 */
using I2.Loc;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "ProjectileDataObject", menuName = "Warships/ProjectileData", order = 1)]
public class ProjectileData : ScriptableObject
{
	public string Name ;
	[TextArea]
	public string Description ;
	[TermsPopup]
	public string LocalizedName ;

	[Header("Projectile data")]
	public ProjectileType Type ;
	public bool IsUnlimitedAmmo ;
	public Transform Shell ;
	public Transform HitEffect ;
	[HideInInspector]
	public string Path = string.Empty;
	[HideInInspector]
	public string HitEffectPath = string.Empty;
	[Range(0, 1)]
	[Header("Hub")]
	public float Price ;
	public Sprite AmmoIcon ;
	public int ShopLvlRequired;

	public string GetLocalizedName()
	{
		// LocalizedName must hold a term key, since ScriptLocalization resolves it to text.
		return ScriptLocalization.Get(LocalizedName);
	}
}

/*
 * Puts a flag texture on this object's renderer material for the owning CharacterShip. Enemy ships
 * get the flag named after their faction and other ships the flag stored in their save stats, both
 * looked up in the Database. While enabled, it reapplies the flag whenever the ship reports
 * changed stats.
 */
using UnityEngine;
using WelbeVel;

public class Flag : MonoBehaviour
{
    public Renderer rend;
    protected CharacterShip characterShip;
    public Material mat;
    public Texture Default;
    private Texture newFlag;
    private FactionFlagName factionFlag;

    protected virtual void Awake()
    {
        rend = GetComponent<SkinnedMeshRenderer>();
        // The owner is looked up on the root first, then up the parent chain, then on this object.
        characterShip = transform.root.GetComponent<CharacterShip>();

        if (characterShip == null)
        {
            characterShip = GetComponentInParent<CharacterShip>();
        }

        if (characterShip == null)
        {
            characterShip = GetComponent<CharacterShip>();
        }
    }

    protected virtual void Start()
    {
        SetFlag();
    }

    protected void OnEnable()
    {
        if (characterShip != null)
        {
            characterShip.OnShipStatsChanged += SetFlag;
            SetFlag();
        }

        // Every MeshCollider on this object is destroyed each time it is enabled.
        MeshCollider[] mc = GetComponents<MeshCollider>();
        foreach (MeshCollider m in mc)
        {
            Destroy(m);
        }
    }

    protected virtual void OnDisable()
    {
        if (characterShip != null)
            characterShip.OnShipStatsChanged -= SetFlag;
    }

    public virtual void SetFlag()
    {
        if (characterShip != null && characterShip is Enemy)
        {
            SetEnemyFlag(characterShip.Faction);
        }
        else
        {
            if (characterShip != null && characterShip.ShipSaveStats != null)
            {
                var texId = characterShip.ShipSaveStats.FlagId;
                // rend.material gives this renderer its own material instance, so the texture
                // change stays on this flag.
                mat = rend.material;
                // An id of "Default" or an empty id uses the Default texture; an id the Database
                // cannot resolve leaves the current texture in place.
                if (texId == "Default" || string.IsNullOrEmpty(texId))
                {
                    mat.mainTexture = Default;
                }
                else
                {
                    var flag = Singleton<Database>.Instance.GetFlag(texId);
                    if (flag != null)
                    {
                        mat.mainTexture = flag.Texture;
                    }
                }
                rend.material = mat;
            }
        }
    }
    public virtual void SetEnemyFlag(WelbeVel.Pirates.Enums.Factions faction)
    {
        // The faction's numeric value picks the FactionFlagName member with the same value, and
        // that member's name becomes the flag id; e.g. value 2 maps to Spain and looks up "Spain".
        var index = (int)faction;

        factionFlag = (FactionFlagName)index;

        string texId = factionFlag.ToString();

        if (texId == "Default" || string.IsNullOrEmpty(texId))
        {
            mat.mainTexture = Default;
        }
        else
        {
            var flag = Singleton<Database>.Instance.GetFlag(texId);
            if (flag != null)
            {
                mat.mainTexture = flag.Texture;
                newFlag = flag.Texture;
            }
        }
        rend.material = mat;
        // newFlag is only updated when a database flag is found, and this final assignment sets it
        // as the texture.
        rend.material.mainTexture = newFlag;
    }

    enum FactionFlagName
    {
        None,
        Pirate,
        Spain,
        Portugal,
        Netherlands,
        UnitedKingdom,
        France,

        COUNT
    }
}

/*
 * Holds a ship prefab's visual parts and changes them at runtime. It measures the ship from its
 * mesh bounds and passes that size to the root Ship. It retextures the sails for a faction or for
 * the flaming-shots status, and it gives spawn poses for companions. After NetworkAwake runs on a
 * non-master, it adds four trigger boxes along the hull. Each Update then raycasts from those
 * boxes toward the main camera and reports the hit count through OnVisibilityChanged whenever the
 * count changes. ResetFlag hides the flags for three end-of-frame waits and then shows them again.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections;
using System.Collections.Generic;
using WelbeVel.Pirates.Enums;
using DG.Tweening;

public class ShipInfo : MonoBehaviour
{

    [Header("Ship")]
    public MeshRenderer MeshRenderer;
    public Collider[] RamColliders;

    [Header("Sails")]
    public SkinnedMeshRenderer[] MeshSails;
    public Animator[] SailAnim;

    [FormerlySerializedAs("DefaultMaterial")]
    public Material DefaultSailsMaterial;
    public bool DisableFactionSail;

    [Header("Flag")]
    /// <summary>
    /// Ship flag. Must be modified at runtime whenever a new player connects or disconnects.
    /// </summary>
    public GameObject[] Flags;

    [Header("FX")]
    public FiringConeFx FiringConeFx;
    public int zoomDistance;// The distance to zoom when firing, For the Camera. Makes it look like the camera is zooming closer onto the ship
    public Transform MuzzleFlash;

    [Header("Treasure")]
    public bool TreasureRequirement = false;
    public TreasureID TreasureID;

    [Header("Status")]
    public Vector3 StatusUIOffset;

    // Ship prefab variables
    public Transform[] CompanionSpawnPoints;
    [HideInInspector]
    public float ShipSize;
    public EventManager.GenericDelegate<Collision> OnRamCollisionEvent;

    [Header("Special Abilities")]
    public Texture FlamingShotsSailsTexture;


    private bool isMaster;
    private bool networkAwake;
    private Texture originalTexture;
    /// <summary>
    /// Receives the number of sight blocks whose rays hit, from 0 to 4.
    /// </summary>
    public System.Action<int> OnVisibilityChanged;
    private int inSight = 0;
    List<Transform> cubes = new List<Transform>();

    protected virtual void Awake()
    {
        // The size is the largest world-space half-extent; for example, extents (3, 5, 20) give
        // 20. Awake runs before Start, so the value is set before Start passes it to Ship.
        ShipSize = Mathf.Max(MeshRenderer.bounds.extents.x, MeshRenderer.bounds.extents.y, MeshRenderer.bounds.extents.z);
    }

    void Start()
    {
        Ship thisShip = transform.root.GetComponent<Ship>();
        if (thisShip != null)
        {
            thisShip.SetShipSize(ShipSize);
        }
    }

    public void DisableFlag()
    {
        for (int i = 0; i < Flags.Length; i++)
        {
            Flags[i].SetActive(false);
        }
    }

    public void SetSails(WelbeVel.Pirates.Enums.Factions faction)
    {
        if (faction == Factions.None)
            return;

        for (int i = 0; i < MeshSails.Length; i++)
        {
            Database.FactionSail sailData = WelbeVel.Singleton<Database>.Instance.GetFactionSail(faction);
            // DisableFactionSail only skips the main texture; a faction decal is still applied.
            if (!DisableFactionSail) 
                MeshSails[i].material.SetTexture("_MainTex", sailData.Texture);
            if (sailData.Decal != null)
                MeshSails[i].material.SetTexture("_Decal", sailData.Decal);
        }
    }

    public Vector3 GetCompanionSpawnPosition(int index)
    {
        // If the list is missing or the index is too high, the method falls back to a random
        // point.
        if (CompanionSpawnPoints != null && index < CompanionSpawnPoints.Length)
        {
            return CompanionSpawnPoints[index].position;
        }

        // Fail-safe return
        float angle = UnityEngine.Random.Range(0, 360);
        Vector3 spawnPosition = transform.position;
        spawnPosition.x += Mathf.Cos(angle * Mathf.Deg2Rad) * 10; // length of bow
        spawnPosition.z += Mathf.Sin(angle * Mathf.Deg2Rad) * 10; // length of bow
        return spawnPosition;
    }

    public Quaternion GetCompanionSpawnRotation(int index)
    {
        if (index < CompanionSpawnPoints.Length)
        {
            return CompanionSpawnPoints[index].rotation;
        }

        // Fail-safe return
        return transform.rotation;
    }


    #region Network related

    public virtual void NetworkAwake(bool _isMaster)
    {
        isMaster = _isMaster;

        // Only non-master instances build sight blocks and run the per-frame raycasts in Update;
        // the blocks go on the PlayerTriggers layer.
        if (!isMaster)
        {
            DrawSightBlocks();

            foreach (Transform cube in cubes)
            {
                var layer = LayerMask.NameToLayer("PlayerTriggers");
                cube.gameObject.layer = layer;
            }
        }

        networkAwake = true;
    }

    protected virtual void Update()
    {
        if (networkAwake)
        {
            if (isMaster)
            {
            }
            else
            {
                RaycastToCamera();
            }
        }
    }

    public virtual void ServerMessage_InflictStatusEffect(GameSparks.RT.RTData data)
    {
        // The status type is read from key 2 of the message; every other status falls to default
        // and is ignored.
        var status = (StatusEffectType)data.GetInt(2);
        switch (status)
        {
            case StatusEffectType.FlamingShots:
                var count = MeshSails.Length;
                if (count == 0)
                {
                    return;
                }

                // The sail texture is saved only the first time, so repeated inflicts do not
                // overwrite it with the flaming texture; ClearStatusEffect restores it.
                if (originalTexture == null)
                {
                    originalTexture = MeshSails[0].material.mainTexture;
                }

                for (int i = 0; i < count; i++)
                {
                    MeshSails[i].material.SetTexture("_MainTex", FlamingShotsSailsTexture);
                }
                break;
            default:
                break;
        }
    }

    public virtual void ServerMessage_ClearStatusEffect(GameSparks.RT.RTData data)
    {
        var status = (StatusEffectType)data.GetInt(2);
        switch (status)
        {
            case StatusEffectType.FlamingShots:
                var count = MeshSails.Length;
                if (count == 0)
                {
                    return;
                }

                for (int i = 0; i < count; i++)
                {
                    MeshSails[i].material.SetTexture("_MainTex", originalTexture);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Add game objects around any important game objects we need opponents to know when they are in sight of
    /// </summary>
    protected virtual void DrawSightBlocks()
    {
        // Creates four empty objects at height 3 along the local z axis, at -25, -8, 8 and 25.
        // Each gets a default BoxCollider and is kept in cubes for RaycastToCamera.
        for (int i = 0; i < 4; i++)
        {
            Transform cube = new GameObject().transform;
            cube.SetParent(transform);
            cube.name = "Trigger";
            switch (i)
            {
                case 0:
                    cube.localPosition = new Vector3(0, 3, -25);
                    break;
                case 1:
                    cube.localPosition = new Vector3(0, 3, -8);
                    break;
                case 2:
                    cube.localPosition = new Vector3(0, 3, 8);
                    break;
                case 3:
                    cube.localPosition = new Vector3(0, 3, 25);
                    break;
                default:
                    break;
            }
            cube.localEulerAngles = Vector3.zero;
            cube.gameObject.AddComponent<BoxCollider>();
            cubes.Add(cube);
        }
    }

    /// <summary>
    /// Do the calculation; if the ship is in sight or not
    /// </summary>
    public virtual void RaycastToCamera()
    {
        // This local count hides the field of the same name; the field is updated only when the
        // two differ.
        int inSight = 0;
        var camera = Camera.main.gameObject;

        for (int i = 0; i < cubes.Count; i++)
        {
            RaycastHit hit;
            // The ray length is the distance from the block to the camera minus 60, and the ray
            // may only hit the Default layer. The direction is measured from the ship's own
            // position to the camera, not from the block.
            float distance = Vector3.Distance(cubes[i].position, camera.transform.position) - 60;
            var layerMask = 1 << LayerMask.NameToLayer("Default");
            if (Physics.Raycast(cubes[i].position, camera.transform.position - transform.position, out hit, distance, layerMask))
            {
                inSight += 1;
            }
        }
        if (this.inSight != inSight)
        {
            this.inSight = inSight;
            // Fires only on a change, after the stored count has been updated.
            OnVisibilityChanged(this.inSight);
        }
    }

    #endregion

    public virtual void ResetFlag()
    {
        StartCoroutine("FlagReset");
    }

    IEnumerator FlagReset()
    {
        int count = Flags.Length;
        for (int i = 0; i < count; i++)
        {
            Flags[i].SetActive(false);
            
        }
        // The flags stay inactive through three end-of-frame waits before they are switched back
        // on.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < count; i++)
        {

            Flags[i].SetActive(true);
        }
    }
}

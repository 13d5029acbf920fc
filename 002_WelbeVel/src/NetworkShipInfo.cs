/*
 * Shows networked ships and handles status effects on their sails. A remote ship gets four child
 * blocks with box colliders, moved to the PlayerTriggers layer. Each Update, while a visibility
 * listener is attached, every block casts a ray toward the main camera against Default-layer
 * colliders, and the listener is told whenever the hit count changes. Flaming shots swap every
 * sail's main texture, and clearing the effect restores the texture cached from the first sail.
 */
using GameSparks.RT;
using UnityEngine;
using WelbeVel;

public class NetworkShipInfo : ShipInfo
{
    private bool isMaster;
    private Texture originalTexture;
    private int inSight;
    private System.Collections.Generic.List<Transform> cubes = new System.Collections.Generic.List<Transform>();


    protected override void Awake()
    {
        base.Awake();
    }
    public override void NetworkAwake(bool _isMaster)
    {
        isMaster = _isMaster;

        //if the player is the player's ship
        if (isMaster)
        {
        }
        else
        {
            // The blocks must exist before the loop below, which moves them off the Default layer
            // so they stay out of the Default-only raycast mask.
            DrawSightBlocks();

            //set trigger systems to the player triggers layer
            foreach (Transform cube in cubes)
            {
                cube.gameObject.layer = LayerMask.NameToLayer("PlayerTriggers");
            }
        }
    }
    void OnDestroy()
    {
        if (isMaster)
        {

        }
        
    }
    protected override void Update()
    {
        if(!isMaster && OnVisibilityChanged !=null)
            RaycastToCamera();
    }

    public override void ServerMessage_InflictStatusEffect(RTData data)
    {
        // Field 2 holds the effect type and must be present, because Value throws on a missing
        // field.
        StatusEffectType type = (StatusEffectType)data.GetInt(2).Value;
        switch (type)
        {
            case StatusEffectType.FLAMING_SHOTS:
                int sailCount = MeshSails.Length;
                if (sailCount == 0)
                    return;

                // Cached only once, so a second inflict does not store the flaming texture as the
                // original.
                if (originalTexture == null)
                    originalTexture = MeshSails[0].material.mainTexture;
                for (int s = 0; s < sailCount; s++)
                {
                    MeshSails[s].material.SetTexture("_MainTex", FlamingShotsSailsTexture);
                }
                break;
            default:
                break;
        }
    }
    public override void ServerMessage_ClearStatusEffect(RTData data)
    {
        StatusEffectType type = (StatusEffectType)data.GetInt(2).Value;
        switch (type)
        {
            case StatusEffectType.FLAMING_SHOTS:
                int sailCount = MeshSails.Length;
                if (sailCount == 0)
                    return;

                for (int s = 0; s < sailCount; s++)
                {
                    MeshSails[s].material.SetTexture("_MainTex", originalTexture);
                }
                break;
            default:
                break;
        }
    }

    protected override void DrawSightBlocks()
    {
        //make one block per line for collision raycasting
        for (int i = 0; i < 4; i++)
        {
            Transform cube = new GameObject().transform;
            cube.SetParent(transform);
            cube.name = "Trigger";
            switch (i)
            {
                case 0:
                    // The blocks sit fore and aft, at plus or minus 8 and 25 along local z, 3
                    // units up.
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

    public override void RaycastToCamera()
    {
        int count = 0;
        var mainCamera = Camera.main.gameObject;
        for (int k = 0; k < cubes.Count; k++)
        {
            RaycastHit hit;
            // The ray stops 60 units short of the camera, so a block 100 units away casts 40
            // units. The direction is taken from the ship's centre, not from the block.
            float dist = Vector3.Distance(cubes[k].position, mainCamera.transform.position) - 60;
            if (Physics.Raycast(cubes[k].position, mainCamera.transform.position - transform.position, out hit, dist, 1 << LayerMask.NameToLayer("Default")))
            {
                count++;
            }
        }
        // a value changed
        if (inSight != count)
        {
            // The listener fires only on a change, with the number of blocks whose ray hit
            // something.
            inSight = count;
            OnVisibilityChanged(inSight);
        }
    }

}

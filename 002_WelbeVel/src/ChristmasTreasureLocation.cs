/*
 * Fades a treasure marker in as the player approaches, keeps selected parts turned toward the
 * camera, and reports trigger entry through OnTriggerEntered. Initialize gathers one material per
 * listed renderer and sets its alpha to 0. FadeStart then runs the Fade coroutine, which every 0.1
 * seconds recomputes a 0–1 factor from the squared player distance and writes it to each
 * material's alpha until FadeStop ends it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MissionMap;
using UnityEngine;
using WelbeVel;
using Object = UnityEngine.Object;

public class ChristmasTreasureLocation : MonoBehaviour
{
    [SerializeField]
    private MapTreasure.RendererGroup[] fadeRenderers;
    private MapTreasure.MaterialGroup[] fadeMaterials;

    [SerializeField]
    private Transform[] faceCameraTransforms;

    private Transform player;
    private Transform mainCam
    {
        get
        {
            if (_mainCam == null)
            {
                _mainCam = Camera.main.transform;
            }
            return _mainCam;
        }
    }
    private Transform _mainCam;

    /// <summary>
    /// Both values are squared distances. The fade begins at 10000 (100 units), and
    /// FADE_DISTANCE_MAX is the width of the band, so full opacity is reached at 5000 (about 70.7
    /// units).
    /// </summary>
    private const float FADE_DISTANCE_START = 10000f;
    private const float FADE_DISTANCE_MAX = 5000f;

    private float distanceFactor;
    private bool treasureSelectable;

    public Action OnTriggerEntered;

    private Transform _transform;

    private void Start()
    {
        // FadeStart can run before Start, since the treasure hunt activates this object and fades
        // it in within the same call, so both paths initialize once, guarded by the flag.
        if (!initialized)
        {
            Initialize();
        }
    }
    private bool initialized;
    private void Initialize()
    {
        if (player == null)
        {
            player = MissionMapEvents.RequestPlayer();
        }

        _transform = transform;

        //The renderer group class is only to simplify adding all materials to all renderers in the inspector. This step creates an array of materials.
        List<MapTreasure.MaterialGroup> materialList = new List<MapTreasure.MaterialGroup>();
        for (int i = 0; i < fadeRenderers.Length; i++)
        {
            for (int j = 0; j < fadeRenderers[i].Renderers.Length; j++)
            {
                // Reading Renderer.material gives each renderer its own material instance, so the
                // alpha changes made here do not alter the shared asset.
                materialList.Add(new MapTreasure.MaterialGroup(fadeRenderers[i].Renderers[j].material, fadeRenderers[i].ShaderColor));
            }
        }
        fadeMaterials = materialList.ToArray();
        
        for (int i = 0; i < fadeMaterials.Length; i++)
        {
            var color = fadeMaterials[i].Material.GetColor(fadeMaterials[i].ShaderColor);
            fadeMaterials[i].Material.SetColor(fadeMaterials[i].ShaderColor, new Color(color.r, color.g, color.b, 0f));
        }

        initialized = true;
    }
    Coroutine fade;
    public void FadeStart()
    {
        if (!initialized)
        {
            Initialize();
        }

        fade = StartCoroutine("Fade");
    }

    public void FadeStop()
    {
        StopCoroutine(fade);
    }

    IEnumerator Fade()
    {
        WaitForSeconds wfs = new WaitForSeconds(0.1f);
        while (true)
        {
            float oldDistance = distanceFactor;
            // Example: a squared distance of 7500 gives (7500 - 10000) / -5000 = 0.5; 10000 or
            // more clamps to 0, and 5000 or less clamps to 1.
            distanceFactor = Mathf.Clamp01((Vector3.SqrMagnitude(player.position - _transform.position) - FADE_DISTANCE_START) / -(FADE_DISTANCE_MAX));
            // Materials are rewritten only when the factor changed, so the last alpha is kept
            // while the distance stays the same.
            if (oldDistance != distanceFactor)
            {
                treasureSelectable = distanceFactor > 0.01f;
                for (int i = 0; i < fadeMaterials.Length; i++)
                {
                    var color = fadeMaterials[i].DefaultColor;
                    fadeMaterials[i].Material.SetColor(fadeMaterials[i].ShaderColor, new Color(color.r, color.g, color.b, distanceFactor));
                }
            }
            for (int i = 0; i < faceCameraTransforms.Length; i++)
            {
                //For these we want them to look not just at the camera, but also lock their rotations on the local X and Z axis.
                faceCameraTransforms[i].LookAt(mainCam);
                faceCameraTransforms[i].eulerAngles = new Vector3(0, faceCameraTransforms[i].eulerAngles.y, 0);
            }
            yield return wfs;
        }
    }
    
    private void OnTriggerEnter()
    {
        if (OnTriggerEntered != null)
            OnTriggerEntered.Invoke();
    }
}

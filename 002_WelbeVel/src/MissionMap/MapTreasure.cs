using System.Collections.Generic;
using UnityEngine;

namespace MissionMap
{
    /// <summary>
    /// Treasure spot that fades in as the player nears, keeps its icons facing the camera, and
    /// opens the treasure screen when a targeted spot is reached.
    /// </summary>
    public class MapTreasure : MapLocation
    {
        /// <summary>
        /// The treasure ID for this location
        /// </summary>
        public TreasureID TreasureID;

        /// <summary>Renderers for the full-size map</summary>
        [SerializeField] private RendererGroup[] fadeRenderers;
        /// <summary>Transforms that are turned to face the camera</summary>
        [SerializeField] private Transform[] faceCameraTransforms;

        /// <summary>Materials for the full-size map</summary>
        private MaterialGroup[] fadeMaterials;

        /// <summary>Player Transform for distance from it</summary>
        private Transform player;
        /// <summary>Main camera transform for faceCamera</summary>
        private Transform mainCam;

        /// <summary>The start distance to fade in the map icons</summary>
        private const float FADE_DISTANCE_START = 10000f;

        /// <summary>The ending distance to fade max the map icons</summary>
        private const float FADE_DISTANCE_MAX = 5000f;

        /// <summary>The distance factor as a lerp from 0-1 where 1 is with in the map rendering distance</summary>
        private float distanceFactor;
        /// <summary>Check to see if the treasure is within the select distance</summary>
        private bool treasureSelectable;

        public override bool Selectable
        {
            get
            {
                return treasureSelectable;
            }
        }

        protected override void Start()
        {
            base.Start();
            
            player = MissionMapEvents.RequestPlayer();
            mainCam = Camera.main.transform;

            List<MaterialGroup> materialGroups = new List<MaterialGroup>();
            for (int i = 0; i < fadeRenderers.Length; i++)
            {
                for (int j = 0; j < fadeRenderers[i].Renderers.Length; j++)
                {
                    // Renderer.material gives each renderer its own material instance, so fading
                    // one spot does not change others. DefaultColor is read here, before the alpha
                    // is zeroed below.
                    materialGroups.Add(new MaterialGroup(fadeRenderers[i].Renderers[j].material, fadeRenderers[i].ShaderColor));
                }
            }
            fadeMaterials = materialGroups.ToArray();

            //start fully transparent
            for (int i = 0; i < fadeMaterials.Length; i++)
            {
                // distanceFactor starts at 0, so Update writes nothing until the player comes
                // within range.
                Color col = fadeMaterials[i].Material.GetColor(fadeMaterials[i].ShaderColor);
                fadeMaterials[i].Material.SetColor(fadeMaterials[i].ShaderColor, new Color(col.r, col.g, col.b, 0f));
            }
        }

        protected void Update()
        {
            var temp = distanceFactor;
            distanceFactor = Mathf.Clamp01(((player.position - _transform.position).sqrMagnitude - FADE_DISTANCE_START) /
                -FADE_DISTANCE_MAX);

            // Materials are only rewritten when the factor changes, so a spot that stays fully out
            // of range or fully in range costs no SetColor calls.
            if (temp != distanceFactor)
            {
                // Selectable once more than 1% faded in, i.e. closer than about 99.75 units
                // (squared distance 9950).
                treasureSelectable = (distanceFactor > 0.01f);

                for (int i = 0; i < fadeMaterials.Length; i++)
                {
                    Color col = fadeMaterials[i].DefaultColor;
                    fadeMaterials[i].Material.SetColor(fadeMaterials[i].ShaderColor, new Color(col.r, col.g, col.b, distanceFactor));
                }
            }

            for (int i = 0; i < faceCameraTransforms.Length; i++)
            {
                faceCameraTransforms[i].LookAt(mainCam);
                // Keep only the yaw so the icons stay upright.
                faceCameraTransforms[i].eulerAngles = new Vector3(0, faceCameraTransforms[i].eulerAngles.y, 0);
            }
        }

        protected override void TriggerEnter()
        {
            if (isTargeted)
            {
                // Cleared first so reaching the spot fires once per targeting.
                isTargeted = false;
                
                // Set before the event so its handlers read this spot's treasure.
                PlayerData.CurrentTreasureID = TreasureID;
                MissionMapEvents.EnterTreasureLocation();
            }
        }

        [System.Serializable]
        public class RendererGroup
        {
            public Renderer[] Renderers;
            public string ShaderColor = "_Color";
        }

        [System.Serializable]
        public class MaterialGroup
        {
            public Material Material;
            public Color DefaultColor;
            public string ShaderColor = "_Color";

            /// <summary>
            /// Create a material group. Used for fading objects in and out dynamically
            /// </summary>
            /// <param name="material">The object material</param>
            /// <param name="shaderColor">The color field on the shader</param>
            public MaterialGroup(Material material, string shaderColor)
            {
                Material = material;
                ShaderColor = shaderColor;
                DefaultColor = material.GetColor(shaderColor);
            }
        }
    }
}

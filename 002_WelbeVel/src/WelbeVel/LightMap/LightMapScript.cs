/*
 * Stores the lightmap settings of the renderers under this object and restores them at runtime.
 * FillRenderersData records each lightmapped renderer's index, scale-offset and textures. Ticking
 * FillData in the editor triggers that capture from OnDrawGizmos. ApplyLights runs on Start or
 * from the context menu. It looks for each stored color texture among the scene's lightmaps,
 * appends the texture if it is missing, and points the renderer at that index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.LightMap
{

    [ExecuteInEditMode]
    public class LightMapScript : MonoBehaviour
    {
        [Serializable]
        struct RendererInfo
        {
            public Renderer Renderer;
            /// <summary>
            /// A value of -1 means the renderer has no lightmap, and such renderers are not stored.
            /// </summary>
            public int LightmapIndex;
            public Vector4 LightmapOffsetScale;
            public Texture2D LightmapTexture;
            public Texture2D LightmapDirTexture;
        }

        /// <summary>
        /// Inspector toggle that resets to false after one capture.
        /// </summary>
        public bool FillData = false;

        [SerializeField]
        private RendererInfo[] Renderers;

        /// <summary>
        /// Gizmos are drawn in the editor, so ticking FillData captures data without entering play
        /// mode.
        /// </summary>
        void OnDrawGizmos()
        {
            if (FillData)
            {
                FillRenderersData();
                FillData = false;
            }
        }

        private void Start()
        {
            ApplyLights();
        }

        public void FillRenderersData()
        {
            List<Renderer> AllModels = new List<Renderer>(GetComponentsInChildren<Renderer>());
            Renderer mainRenderer = GetComponent<Renderer>();
            if (mainRenderer != null)
                AllModels.Add(GetComponent<Renderer>());
            List<RendererInfo> Renderers = new List<RendererInfo>();

            for (int i = 0; i < AllModels.Count; i++)
            {
                RendererInfo renderInfo = new RendererInfo();
                renderInfo.Renderer = AllModels[i];
                renderInfo.LightmapOffsetScale = AllModels[i].lightmapScaleOffset;
                renderInfo.LightmapIndex = AllModels[i].lightmapIndex;
                // Renderers with index -1 are skipped because there is no lightmap entry to read.
                if (renderInfo.LightmapIndex != -1)
                {
                    renderInfo.LightmapTexture = LightmapSettings.lightmaps[renderInfo.LightmapIndex].lightmapColor;
                    renderInfo.LightmapDirTexture = LightmapSettings.lightmaps[renderInfo.LightmapIndex].lightmapDir;
                    Renderers.Add(renderInfo);
                }
            }
            this.Renderers = Renderers.ToArray();
        }
        [ContextMenu("ApplyLights")]
        public void ApplyLights()
        {
            // Starting from the current lightmaps keeps existing indices valid; new entries only
            // go at the end.
            List<LightmapData> lightMapList = new List<LightmapData>(LightmapSettings.lightmaps);
            for (int i = 0; i < Renderers.Length; i++)
            {
                RendererInfo rni = Renderers[i];
                // Matches on the color texture only, and the first match wins.
                int lightMapIndex = lightMapList.FindIndex((a) =>
                {
                    return a.lightmapColor == rni.LightmapTexture;
                });
                // Example: with 2 scene lightmaps and a texture that is not among them, the
                // texture is added and gets index 2.
                if (lightMapIndex == -1 && rni.LightmapTexture != null)
                {
                    LightmapData lightMap = new LightmapData();
                    lightMap.lightmapColor = rni.LightmapTexture;
                    lightMap.lightmapDir = rni.LightmapDirTexture;
                    lightMapList.Add(lightMap);
                    lightMapIndex = lightMapList.Count - 1;
                }
                // If the stored texture is null and no entry matches, the index stays -1 and the
                // renderer is left without a lightmap.
                if (rni.Renderer != null)
                {
                    rni.Renderer.lightmapIndex = lightMapIndex;
                    rni.Renderer.lightmapScaleOffset = rni.LightmapOffsetScale;
                }
            }
            // Assigning the array once after the loop applies all added entries together.
            LightmapSettings.lightmaps = lightMapList.ToArray();
        }
    }
}

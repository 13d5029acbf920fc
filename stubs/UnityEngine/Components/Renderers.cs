// Stand-in for Unity's renderers (Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer, LineRenderer): components that hold their materials and settings; they draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        private Material[] m_SharedMaterials = new Material[0];
        private bool m_Instanced;

        public bool enabled { get; set; } = true;

        /// <summary>There is no mesh to measure: the bounds are the renderer's position with no size.</summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        /// <summary>Index into LightmapSettings.lightmaps; -1 when the renderer has no lightmap.</summary>
        public int lightmapIndex { get; set; } = -1;

        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);

        public Material sharedMaterial
        {
            get { return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null; }
            set
            {
                if (m_SharedMaterials.Length == 0)
                {
                    m_SharedMaterials = new Material[1];
                }
                m_SharedMaterials[0] = value;
                m_Instanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_SharedMaterials.Clone(); }
            set
            {
                m_SharedMaterials = value != null ? (Material[])value.Clone() : new Material[0];
                m_Instanced = false;
            }
        }

        /// <summary>The renderer's own copy of its first material: made from the shared one on first use.</summary>
        public Material material
        {
            get
            {
                MakeInstances();
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                m_Instanced = true;
            }
        }

        /// <summary>The renderer's own copies of its materials: made from the shared ones on first use.</summary>
        public Material[] materials
        {
            get
            {
                MakeInstances();
                return sharedMaterials;
            }
            set
            {
                sharedMaterials = value;
                m_Instanced = true;
            }
        }

        private void MakeInstances()
        {
            if (m_Instanced)
            {
                return;
            }
            for (int i = 0; i < m_SharedMaterials.Length; i++)
            {
                if (m_SharedMaterials[i] != null)
                {
                    m_SharedMaterials[i] = new Material(m_SharedMaterials[i]);
                }
            }
            m_Instanced = true;
        }
    }

    public partial class MeshRenderer : Renderer
    {
    }

    public partial class SkinnedMeshRenderer : Renderer
    {
    }

    public partial class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public partial class LineRenderer : Renderer
    {
        private readonly List<Vector3> m_Positions = new List<Vector3>();

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public int positionCount
        {
            get { return m_Positions.Count; }
            set
            {
                int count = Mathf.Max(0, value);
                if (count < m_Positions.Count)
                {
                    m_Positions.RemoveRange(count, m_Positions.Count - count);
                }
                while (m_Positions.Count < count)
                {
                    m_Positions.Add(Vector3.zero);
                }
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }

        /// <summary>Sets the first positionCount points from the array.</summary>
        public void SetPositions(Vector3[] positions)
        {
            int n = Mathf.Min(positions.Length, m_Positions.Count);
            for (int i = 0; i < n; i++)
            {
                m_Positions[i] = positions[i];
            }
        }
    }
}

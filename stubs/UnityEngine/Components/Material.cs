// Stand-in for Unity's UnityEngine.Material and Shader: a material holds its named properties in dictionaries; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Shader : Object
    {
    }

    public partial class Material : Object
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        private readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Matrix4x4> m_Matrices = new Dictionary<string, Matrix4x4>();

        /// <summary>
        /// The shader is ignored and no shader is kept, unlike Unity, where a material holds its
        /// shader and the copy constructor takes the source's shader too.
        /// </summary>
        public Material(Shader shader)
        {
        }

        /// <summary>A copy of another material: same name and property values.</summary>
        public Material(Material source)
        {
            name = source.name;
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Vectors = new Dictionary<string, Vector4>(source.m_Vectors);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Matrices = new Dictionary<string, Matrix4x4>(source.m_Matrices);
        }

        /// <summary>The "_Color" property.</summary>
        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        /// <summary>The "_MainTex" property.</summary>
        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return m_Floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetColor(string name, Color value)
        {
            m_Colors[name] = value;
        }

        public Color GetColor(string name)
        {
            Color value;
            return m_Colors.TryGetValue(name, out value) ? value : new Color(0f, 0f, 0f, 0f);
        }

        public void SetVector(string name, Vector4 value)
        {
            m_Vectors[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            m_Textures[name] = value;
        }

        /// <summary>Kept under "name_ST" with the offset, as Unity stores texture scale and offset.</summary>
        public void SetTextureScale(string name, Vector2 value)
        {
            Vector4 st;
            if (!m_Vectors.TryGetValue(name + "_ST", out st)) st = new Vector4(1f, 1f, 0f, 0f);
            m_Vectors[name + "_ST"] = new Vector4(value.x, value.y, st.z, st.w);
        }

        public void SetMatrix(string name, Matrix4x4 value)
        {
            m_Matrices[name] = value;
        }

        public Texture GetTexture(string name)
        {
            Texture value;
            return m_Textures.TryGetValue(name, out value) ? value : null;
        }
    }
}

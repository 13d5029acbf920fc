// Stand-in for Unity's asset types Texture, Texture2D, TextureFormat, Sprite, Mesh, Font and AudioClip: they hold what they are made with; no pixels, geometry, glyphs or samples.
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
    }

    public partial class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public partial class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }
    }

    public partial class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite();
        }
    }

    public partial class Mesh : Object
    {
    }

    public partial class Font : Object
    {
    }

    public partial class AudioClip : Object
    {
    }
}

// Stand-in for Unity's UnityEngine.Texture2D, the part WWW uses: takes the size of downloaded image bytes from their PNG or JPEG header; pixels are not kept.
namespace UnityEngine
{
    public partial class Texture2D
    {
        /// <summary>
        /// Sizes the texture from the image header; other data gives 8x8, as Unity does for a
        /// failed load. True when the bytes were an image.
        /// </summary>
        internal bool TakeImageSize(byte[] data)
        {
            int w;
            int h;
            bool ok = ReadPngSize(data, out w, out h) || ReadJpegSize(data, out w, out h);
            width = ok ? w : 8;
            height = ok ? h : 8;
            return ok;
        }

        private static bool ReadPngSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (d == null || d.Length < 24)
            {
                return false;
            }
            for (int i = 0; i < signature.Length; i++)
            {
                if (d[i] != signature[i])
                {
                    return false;
                }
            }
            w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
            h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
            return w > 0 && h > 0;
        }

        /// <summary>
        /// Walks the JPEG segments to the first start-of-frame marker, which holds the size.
        /// </summary>
        private static bool ReadJpegSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
            {
                return false;
            }
            int i = 2;
            while (i + 9 < d.Length)
            {
                if (d[i] != 0xFF)
                {
                    return false;
                }
                byte marker = d[i + 1];
                int length = (d[i + 2] << 8) | d[i + 3];
                bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (startOfFrame)
                {
                    h = (d[i + 5] << 8) | d[i + 6];
                    w = (d[i + 7] << 8) | d[i + 8];
                    return w > 0 && h > 0;
                }
                i += 2 + length;
            }
            return false;
        }
    }
}

// Stand-in for GooglePlayTangle and AppleTangle: normally classes generated into the game holding the obfuscated store keys; here they hold no key.
namespace UnityEngine.Purchasing.Security
{
    public static partial class GooglePlayTangle
    {
        /// <summary>No key: an empty array.</summary>
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public static partial class AppleTangle
    {
        /// <summary>No key: an empty array.</summary>
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}

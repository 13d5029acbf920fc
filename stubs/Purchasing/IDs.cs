// Stand-in for Unity IAP's UnityEngine.Purchasing.IDs and the store name holders GooglePlay, AppleAppStore, WinRT: per-store product ids.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Maps a store name to the product id used on that store.
    /// </summary>
    public partial class IDs
    {
        private readonly Dictionary<string, string> idsByStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                idsByStore[store] = id;
            }
        }
    }

    public partial class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public partial class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public partial class WinRT
    {
        public const string Name = "WinRTStore";
    }
}

using System;
using UnityEngine;

namespace WelbeVel.IAP
{
    [Serializable]
    public class PlatformId
    {
        public string Id;
        public Platform Platform;
    }

    [Serializable]
    public class IAPIds
    {
        public string GlobalId;
        public PlatformId[] PlatformIds;

        public IAPIds(string globalId, PlatformId[] platformIds)
        {
            GlobalId = globalId;
            PlatformIds = platformIds;
        }

        // Serialization
        public IAPIds() { }

        public static Platform GetPlatform()
        {
#if UNITY_STANDALONE
            return Platform.Standalone;
#elif UNITY_ANDROID
            return Platform.Android;
#elif UNITY_IOS
            return Platform.IOS;
#elif UNITY_TIZEN
            return Platform.Tizen;
#else
            return Platform.Android;
#endif
        }
    }
}

// Stand-in for Unity's UnityEngine.Application: facts about the running app on this machine (Android player, not the editor).
using System;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Application
    {
        /// <summary>UNITY_PERSISTENT_DATA_PATH if set, else LocalApplicationData/WelbeVel; created when asked for.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), productName);
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static string productName { get { return "WelbeVel"; } }

        /// <summary>The game's bundle identifier (a Player Setting in Unity), the one its code names in its Android data path.</summary>
        public static string identifier { get { return "com.example.shipsofbattleageofpirates"; } }

        /// <summary>The version of the program that started (its entry assembly).</summary>
        public static string version
        {
            get
            {
                Version v = Assembly.GetEntryAssembly()?.GetName().Version;
                return v != null ? v.ToString(3) : string.Empty;
            }
        }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The language of this machine's UI culture.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string english = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                try
                {
                    english = new CultureInfo(english).EnglishName;
                }
                catch (CultureNotFoundException)
                {
                    return SystemLanguage.Unknown;
                }
                return Enum.TryParse(english, out SystemLanguage language) ? language : SystemLanguage.Unknown;
            }
        }

        /// <summary>Whether this machine has a network interface up (no connection is attempted).</summary>
        public static NetworkReachability internetReachability
        {
            get
            {
                return NetworkInterface.GetIsNetworkAvailable()
                    ? NetworkReachability.ReachableViaLocalAreaNetwork
                    : NetworkReachability.NotReachable;
            }
        }

        /// <summary>Sends OnApplicationQuit to the scripts (FrameLoop.QuitRequested turns true), disables and destroys every object, and saves PlayerPrefs.</summary>
        public static void Quit()
        {
            FrameLoop.ApplicationQuit();
            PlayerPrefs.Save();
        }

        /// <summary>No browser here: the URL is logged.</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34,
        Turkish = 37,
        Unknown = 42
    }
}

// Stand-in for Unity's UnityEngine.Application.RequestAdvertisingIdentifierAsync: this machine's advertising id.
using System;
using System.IO;

namespace UnityEngine
{
    public partial class Application
    {
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        /// <summary>
        /// A device keeps one advertising id until it is reset. Here it is a random id made the
        /// first time it is asked for and kept in a file under persistentDataPath. The callback is
        /// answered at once; a file that cannot be read or written is reported as the error.
        /// </summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            string id = string.Empty;
            string error = string.Empty;
            try
            {
                string path = Path.Combine(persistentDataPath, "advertising-id");
                if (File.Exists(path))
                {
                    id = File.ReadAllText(path).Trim();
                }
                if (string.IsNullOrEmpty(id))
                {
                    id = Guid.NewGuid().ToString();
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllText(path, id);
                }
            }
            catch (Exception e)
            {
                id = string.Empty;
                error = e.Message;
            }

            if (delegateMethod != null)
            {
                delegateMethod(id, true, error);
            }
            return true;
        }
    }
}

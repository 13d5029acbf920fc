/*
 * Wraps a Java-side permission class behind a lazily created singleton component that survives
 * scene loads. Synchronous checks call a static Java method and return its boolean directly. The
 * async check and the request instead store the caller's callback in a public field and then call
 * the Java method. Later, a string message passed to one of the private internal methods is turned
 * into a granted flag, handed to the stored callback, and the field is cleared. Callers need to
 * get the object through Instance, because that is where the Java class is loaded.
 */
using System;
using UnityEngine;

namespace WelbeVel.Common.Utility
{
    public class PermissionManager : MonoBehaviour
    {
        public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        /// <summary>
        /// Only a message exactly equal to this string counts as granted; any other text, including
        /// null, gives false.
        /// </summary>
        private const string PermissionGranted = "PERMISSION_GRANTED";

        private static PermissionManager instance;
        /// <summary>
        /// Holds a single pending callback, so a second call before the answer arrives replaces the
        /// first, which is then never invoked.
        /// </summary>
        public Action<bool> PermissionCheckCallback;
        public Action<bool> PermissionRequestCallback;

        private AndroidJavaClass permissionManagerClass;

        public static PermissionManager Instance
        {
            get
            {
                if (instance != null)
                    return instance;

                var go = new GameObject("PermissionManager");
                // Keeps the object, along with any stored callbacks, alive across scene loads.
                DontDestroyOnLoad(go);
                instance = go.AddComponent<PermissionManager>();
                // Initialize runs only here, so a PermissionManager added to a GameObject any
                // other way keeps a null Java class, and every call on it fails.
                instance.Initialize();
                return instance;
            }
        }

        public bool CheckPermission(string permission)
        {
            return permissionManagerClass.CallStatic<bool>("checkPermissions", permission);
        }

        public void CheckPermissionAsync(string permission, Action<bool> permissionCallback)
        {
            PermissionCheckCallback = permissionCallback;
            permissionManagerClass.CallStatic("checkPermissionAsync", permission);
        }

        public void RequestPermission(string permission, Action<bool> permissionRequestCallback)
        {
            PermissionRequestCallback = permissionRequestCallback;
            permissionManagerClass.CallStatic("requestPermission", permission);
        }

        public bool ShouldShowRequestPermissionRationale(string permission)
        {
            try
            {
                return permissionManagerClass.CallStatic<bool>("shouldShowRequestPermissionRationale", permission);
            }
            catch (AndroidJavaException ex)
            {
                // Only AndroidJavaException is caught and reported as false; any other exception
                // reaches the caller.
                Debug.Log("AndroidJavaException : " + ex.Message);
            }
            return false;
        }

        public bool ShouldShowRequestAndroidPermissionRationale(string permission)
        {
            try
            {
                return permissionManagerClass.CallStatic<bool>("shouldShowRequestAndroidPermissionRationale", permission);
            }
            catch (AndroidJavaException ex)
            {
                Debug.Log("AndroidJavaException : " + ex.Message);
            }
            return false;
        }

        private void Initialize()
        {
            permissionManagerClass = new AndroidJavaClass("com.dalderio.androidpermissions.PermissionManager");
        }

        private void permissionCheckCallbackInternal(string message)
        {
            bool granted = message == PermissionGranted;
            if (PermissionCheckCallback != null)
            {
                PermissionCheckCallback(granted);
            }
            // Cleared after the call, so a repeated message without a new request invokes nothing.
            PermissionCheckCallback = null;
        }

        private void permissionRequestCallbackInternal(string message)
        {
            bool granted = message == PermissionGranted;
            if (PermissionRequestCallback != null)
            {
                PermissionRequestCallback(granted);
            }
            PermissionRequestCallback = null;
        }
    }
}

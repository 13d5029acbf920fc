// Stand-in for the Android permissions plug-in (global AndroidPermissionsManager, AndroidPermissionCallback): a device where a permission is granted unless a test says otherwise.
using System;
using System.Collections.Generic;

/// <summary>Answers of a permission request: granted or denied, with the permission's name.</summary>
public partial class AndroidPermissionCallback
{
    private readonly Action<string> onGranted;
    private readonly Action<string> onDenied;

    public AndroidPermissionCallback(Action<string> onGrantedCallback, Action<string> onDeniedCallback)
    {
        onGranted = onGrantedCallback;
        onDenied = onDeniedCallback;
    }

    internal void Answer(string permission, bool granted)
    {
        Action<string> answer = granted ? onGranted : onDenied;
        if (answer != null)
        {
            answer(permission);
        }
    }
}

/// <summary>
/// The device's permissions. Every permission is granted, except those a test lists in
/// <see cref="DeniedPermissions"/>. A request answers at once through its callback, once per
/// permission asked.
/// </summary>
public static partial class AndroidPermissionsManager
{
    /// <summary>For tests: permissions this device refuses.</summary>
    public static readonly HashSet<string> DeniedPermissions = new HashSet<string>();

    public static bool IsPermissionGranted(string permissionName)
    {
        return !DeniedPermissions.Contains(permissionName);
    }

    public static void RequestPermission(string[] permissionNames, AndroidPermissionCallback callback)
    {
        foreach (string permission in permissionNames)
        {
            if (callback != null)
            {
                callback.Answer(permission, IsPermissionGranted(permission));
            }
        }
    }
}

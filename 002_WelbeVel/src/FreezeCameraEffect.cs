using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on a camera behind the hub menus. FreezeCamera(true) stops every such camera rendering
/// while a full screen menu covers it; FreezeCamera(false) lets them render again.
/// </summary>
[RequireComponent(typeof(Camera))]
public class FreezeCameraEffect : MonoBehaviour
{
    private static readonly List<FreezeCameraEffect> instances = new List<FreezeCameraEffect>();
    private static bool frozen;

    private Camera cam;

    void Awake()
    {
        cam = GetComponent<Camera>();
    }

    void OnEnable()
    {
        instances.Add(this);
        Apply();
    }

    void OnDisable()
    {
        instances.Remove(this);
    }

    public static void FreezeCamera(bool state)
    {
        frozen = state;
        for (int i = 0; i < instances.Count; i++)
            instances[i].Apply();
    }

    private void Apply()
    {
        if (cam != null)
            cam.enabled = !frozen;
    }
}

/*
 * Sync-transform test component started under a fixed name at speed 80.
 */
using UnityEngine;

public class NetworkInterpolationTest : NetworkSyncTransform
{
    protected override void OnEnable()
    {
        base.OnEnable();
        Initialize("Woop");
        baseSpeed = 80f;
    }
}

/*
 * Overrides the global fog flag only while this camera renders, saving it beforehand and restoring
 * it afterwards.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraFogSetting : MonoBehaviour
{
    private bool previousFogState;
    [SerializeField]
    private bool enableFog = true;

    private void OnPreRender()
    {
        previousFogState = RenderSettings.fog;
        RenderSettings.fog = enableFog;
    }

    private void OnPostRender()
    {
        RenderSettings.fog = previousFogState;
    }
}

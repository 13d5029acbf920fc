/*
 * Fades one cloud mesh as the mission-map camera zooms. Each zoom event scales the material's
 * starting _Alpha by a curve sampled at the zoom value, and the cloud listens only while it is
 * enabled.
 */
using UnityEngine;
using MissionMap;
using WelbeVel;

public class CloudFade : MonoBehaviour
{
    private float baseAlpha;
    public AnimationCurve alphaCurve;

    private Material cloudmaterial;
    private MeshRenderer meshRenderer;

    private const string CLOUD_ALPHA_PROPERTY = "_Alpha";

    private void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();
        cloudmaterial = meshRenderer.material;
        baseAlpha = cloudmaterial.GetFloat(CLOUD_ALPHA_PROPERTY);
    }

    private void OnEnable()
    {
        MissionMapEvents.OnCameraZoom += OnCameraZoom;
    }

    private void OnDisable()
    {
        MissionMapEvents.OnCameraZoom -= OnCameraZoom;
    }

    private void OnCameraZoom(float zoom)
    {
        float alphaModifier = alphaCurve.Evaluate(zoom);
        float alpha = alphaModifier * baseAlpha;

        cloudmaterial.SetFloat(CLOUD_ALPHA_PROPERTY, alpha);
        // The mesh is hidden at or below 0.2. For example, a base alpha of 0.5 times a curve value
        // of 0.3 gives 0.15, so the renderer turns off.
        meshRenderer.enabled = alpha > 0.2;
    }
}

/*
 * Copies the Renderer's lightmap index and scale-offset into public fields each time editor gizmos
 * draw; needs a Renderer on this object.
 */
using UnityEngine;

public class Tiling : MonoBehaviour
{
    public int LightMapIndexNumber = 0;
    public Vector4 LightMapOffset = Vector4.zero;

    private void OnDrawGizmos()
    {
        LightMapIndexNumber = gameObject.GetComponent<UnityEngine.Renderer>().lightmapIndex;
        LightMapOffset = gameObject.GetComponent<UnityEngine.Renderer>().lightmapScaleOffset;
    }
}

/*
 * Sets the camera's cull distance for the two named layers to Range; every other layer keeps zero,
 * meaning the far clip plane.
 */
using UnityEngine;


public class LayerDistance : MonoBehaviour
{
	public string Layer;
	public string Layer2;
	public float Range = 30f;

	// Use this for initialization
	void Start ()
	{
		Camera cam = GetComponent <Camera>();

		float[] distances = new float[32];

		distances [LayerMask.NameToLayer (Layer)] = Range;
		distances [LayerMask.NameToLayer (Layer2)] = Range;


		cam.layerCullDistances = distances;
	}
}

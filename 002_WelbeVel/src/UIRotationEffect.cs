using UnityEngine;

/// <summary>
/// Attach this script to any UI Image element, that has a material, which has two matrix shader parameters — Rotate1 and Rotate2.
/// Script will rotate the image.
/// </summary>
/// 
[ExecuteInEditMode]
public class UIRotationEffect : MonoBehaviour {

	public Material Material;

	public float Speed;

	/// <summary>
	/// Z-axis rotation in radians with z passed through; m33 is left at zero.
	/// </summary>
	protected Matrix4x4 CalcRotation(float rotation)
	{
		var matrix = new Matrix4x4();
		
		matrix.m00 = Mathf.Cos(rotation);
		matrix.m01 = -Mathf.Sin(rotation);
		matrix.m10 = Mathf.Sin(rotation);
		matrix.m11 = Mathf.Cos(rotation);
		matrix.m22 = 1f;
		
		return matrix;
	}

	protected virtual void Update()
	{
		if (Material != null)
		{
			// Unscaled time keeps the spin going while paused. Rotate2 turns the opposite way at
			// the same speed.
			Material.SetMatrix("Rotate1", CalcRotation(Time.unscaledTime * Speed));
			Material.SetMatrix("Rotate2", CalcRotation(-Time.unscaledTime * Speed));
		}
	}

}

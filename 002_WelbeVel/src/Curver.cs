/*
 * Replaces the caller's control points with points sampled along their Bezier curve, using
 * repeated linear interpolation; the two static lists are reused scratch buffers.
 */
using System.Collections.Generic;
using UnityEngine;

public class Curver : MonoBehaviour
{
	static List<Vector3> points = new List<Vector3>();
	static List<Vector3> curvedPoints = new List<Vector3>();

	public static void MakeSmoothCurve (ref Vector3[] arrayToCurve, float smoothness)
	{
		int startLen = 0;
		int curveCount = 0;

		if (smoothness < 1)
		{
			smoothness = 1;
		}

		startLen = arrayToCurve.Length;
		// Steps between samples: 4 points at smoothness 2 give 7 steps, so 8 points from t=0 to
		// t=1.
		curveCount = startLen * Mathf.RoundToInt (smoothness) - 1;


		curvedPoints.Clear ();
		curvedPoints.Capacity = curveCount;
		float pointLerpCoef = 0;

		for (int j = 0; j < curveCount + 1; j++)
		{
			pointLerpCoef = Mathf.InverseLerp (0, curveCount, j);
			points.Clear ();
			points.AddRange (arrayToCurve);
			// Each pass shrinks the active points by one until points[0] holds the curve point at
			// t.
			for (int i = startLen - 1; i > 0; i--)
			{
				for (int k = 0; k < i; k++)
				{
					points[k] = (1 - pointLerpCoef) * points[k] + pointLerpCoef * points[k + 1];
				}
			}
			curvedPoints.Add (points[0]);
		}

		arrayToCurve = curvedPoints.ToArray ();
	}
}

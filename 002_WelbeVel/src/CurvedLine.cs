using System.Collections.Generic;
using UnityEngine;
[RequireComponent(typeof(LineRenderer))]
public class CurvedLine : MonoBehaviour {

	public LineRenderer Line;
	private Vector3[] points;
	public int SegmentCount = 30;

	[Header("Curves")]
	public AnimationCurve curveXZ = new AnimationCurve();
	public AnimationCurve curveY = new AnimationCurve();

	private List<Vector3> lineSegments = new List<Vector3>();
	private Vector3 segment = new Vector3();

	public Vector3[] GetPoints
	{
		get{
			return lineSegments.ToArray ();
		}
	}
	/// <summary>
	/// Draws a curve from start to end through SegmentCount+1 points; the default of 30 gives 31
	/// points.
	/// </summary>
	public void SetLine(Vector3 start, Vector3 end)
    {
		points = SmoothLine(start,end);

		this.Line.positionCount = points.Length;
		

		this.Line.SetPositions(points);
    }
    public void Clear()
    {
        this.Line.positionCount = 0;
    }
	Vector3[] SmoothLine(Vector3 start, Vector3 end)
	{
		lineSegments.Clear(); //Clear the line segments for a new smooth line
		//Get the current x and z position for the arching motion
		float x1 = end.x - start.x;
		float z1 = end.z - start.z;
		//Get the distance needed for the smoothing
		float stepSize = 1.0f / SegmentCount;
		//Get the total distance
		float totalDist = (start-end).magnitude;
		// The loop includes i == SegmentCount, so the last sample is taken at t = 1.
		for (int i = 0; i <= SegmentCount; i++)
		{
			float multPoz = stepSize * i;
			//Get the current distance multiplier from the x/z curve
			float multDist = curveXZ.Evaluate(multPoz); //Get the smoothed curve
			//Position
			segment.x = start.x + multDist * x1;
			segment.z = start.z + multDist * z1;
			//Height
			segment.y = curveY.Evaluate(multPoz) * totalDist;
			//Save the segment and pass back the result to be drawn by the LineRenderer
			lineSegments.Add(segment);
		}
		return lineSegments.ToArray();
	}

}

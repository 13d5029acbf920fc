/*
 * Builds an index-based triangle mesh on the horizontal plane from scene transforms and orders its
 * boundary edges into a chain. Generate must run first to fill Nodes, Triangles and Edge;
 * GetWorldTriangles only reads Nodes and Triangles.
 */
using UnityEngine;
using System.Collections.Generic;

public class AreaObstacleTest : MonoBehaviour {


	public Transform[] Points;
	public Transform[] TrianglePoints;
	public AreaNode[] Nodes;
	public TriangleArea[] Triangles;

	public Line[] Edge;


	public Triangle[] GetWorldTriangles()
	{
		Triangle[] tri = new Triangle[Triangles.Length];
		Vector3 p0 = this.transform.position;

		for (int i = 0; i < Triangles.Length; i++) {
			
			TriangleArea ta = Triangles [i];
			Int2 p1 = Nodes [ta.Nodes [0]].Vector;
			Int2 p2 = Nodes [ta.Nodes [1]].Vector;
			Int2 p3 = Nodes [ta.Nodes [2]].Vector;
			tri[i] = new Triangle(new Int2(p1.x,p1.z),new Int2(p2.x,p2.z),new Int2(p3.x,p3.z));
		}
		return tri;
	}

	public void Generate()
	{
		int p = Points.Length;
		// Integer division drops one or two trailing transforms that do not make a full triangle.
		int t = TrianglePoints.Length / 3;
		Triangles = new TriangleArea[t];
		Nodes = new AreaNode[p];

		List<Line> edges = new List<Line>();
		List<Transform> pts = new List<Transform> (Points);

		for (int i = 0; i < p; i++) {
			Nodes [i] = new AreaNode (Points [i].position.x, Points [i].position.z);
		}

		for (int i = 0; i < t; i++) 
		{
			TriangleArea ta = new TriangleArea ();
			ta.Nodes = new int[3];
			// IndexOf gives -1 when a corner transform is not also listed in Points.
			ta.Nodes [0] = pts.IndexOf (TrianglePoints [i * 3]);
			ta.Nodes [1] = pts.IndexOf (TrianglePoints [i * 3 + 1]);
			ta.Nodes [2] = pts.IndexOf (TrianglePoints [i * 3 + 2]);
			Triangles [i] = ta;
		}


		for (int i = 0; i < t; i++)
		{
			TriangleArea ta = Triangles [i];
			// Slot j is the edge from corner j to corner j+1, with corner 2 wrapping back to 0; -1
			// means no other triangle shares it.
			ta.LinedNeighbours = new int[]{ -1, -1, -1 };
			for (int k = 0; k < t; k++) {
				if (i == k)
					continue;
				TriangleArea tb = Triangles [k];
				bool q1, q2, q3;
				q1 = q2 = q3 = false;
				foreach (int eb in tb.Nodes) {
					if (!q1 && eb == ta.Nodes [0]) {
						q1 = true;
					}
					if (!q2 && eb == ta.Nodes [1]) {
						q2 = true;
					}
					if (!q3 && eb == ta.Nodes [2]) {
						q3 = true;
					}
				}
				bool qq1, qq2, qq3;
				// Two shared corners mean a shared edge: corners {0,1,2} against {1,2,3} set q2
				// and q3, so slot 1 gets k.
				qq1 = q1 && q2;
				qq2 = q2 && q3;
				qq3 = q3 && q1;

				if (qq1)
					ta.LinedNeighbours [0] = k;
				if (qq2)
					ta.LinedNeighbours [1] = k;
				if (qq3)
					ta.LinedNeighbours [2] = k;
			}
			for (int j = 0; j < 3; j++) {
				if (ta.LinedNeighbours [j] < 0) {
					// Unshared edges keep the triangle's corner order, so the chaining below can
					// follow each A to the next B.
					edges.Add (new Line (ta.Nodes [j], j + 1 < ta.LinedNeighbours.Length ? ta.Nodes [j + 1] : ta.Nodes [0]));
				}
			}
		}
		List<Line> edges2 = new List<Line> ();

		int ee = edges.Count;

		edges2.Add (edges [0]);
		int cc = edges [0].B;
		int t2 = 0;
		while (edges2.Count < ee) {
			if (t2 > ee) {
				break;
			}
			if (edges.Count == 1) {
				edges2.Add (edges [0]);
				break;
			}
			// Looks for the edge that starts where the chain ends; t2 caps the passes so a broken
			// chain cannot loop forever.
			foreach (Line line in edges) {
				if (line.A == cc) {
					cc = line.B;
					edges2.Add (line);
					edges.Remove (line);
					break;
				}
			}
			t2++;
		}

		Edge = edges2.ToArray ();
	}
}

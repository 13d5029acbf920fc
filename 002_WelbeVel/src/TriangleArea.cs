using System;

/// <summary>
/// One triangle of an Area, by index: Nodes are the indices of its three corners in Area.Nodes, and
/// LinedNeighbours[j] the index of the triangle sharing its edge from corner j to the next corner,
/// or -1 when that edge is on the border. (Triangle holds the corner points themselves.)
/// </summary>
[Serializable]
public class TriangleArea
{
    public int[] Nodes = new int[3];

    public int[] LinedNeighbours = new int[] { -1, -1, -1 };
}

/*
 * Serializable record grouping an area's source mesh, gizmo colour, nodes, triangles and edge
 * lines.
 */
using UnityEngine;

[System.Serializable]
public class Area
{
    public Mesh Source;
    public Color GizmosColor;
    public AreaNode[] Nodes;
    public TriangleArea[] Triangles;
    public Line[] Edge;
}

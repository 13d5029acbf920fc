using System;

/// <summary>
/// A border edge of an Area, from node A to node B (indices in Area.Nodes).
/// </summary>
[Serializable]
public class Line
{
    public int A;
    public int B;

    public Line(int a, int b)
    {
        A = a;
        B = b;
    }
}

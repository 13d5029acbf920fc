using System;

/// <summary>
/// One corner point of an Area, on the X/Z plane.
/// </summary>
[Serializable]
public class AreaNode
{
    public Int2 Vector;

    public AreaNode(float x, float z)
    {
        Vector = new Int2(x, z);
    }
}

/*
 * Stores a triangle of points a, b and c, four float values that start at -1, and a Blocked flag.
 * IsALeftOfC decides which of a or c, with its value aA or cA, the LeftPoint/LeftA and
 * RightPoint/RightA properties read and write. Callers can therefore work by side without knowing
 * the stored order.
 */
using System;

[Serializable]
public class Triangle
{
   
    public Int2 a;
    public Int2 b;
    public Int2 c;

    public float aA = -1;
    public float cA = -1;
    public float bD = -1;
    public float cD = -1;

    public bool Blocked;

    public Triangle(Int2 _a, Int2 _b, Int2 _c)
    {
        a = _a;
        b = _b;
        c = _c;
    }

    /// <summary>
    /// Int2 is a class, so the copy shares the same point objects, and changing a point's x or z
    /// through one triangle shows in the other.
    /// </summary>
    public Triangle(Triangle triangle)
    {
        a = triangle.a;
        b = triangle.b;
        c = triangle.c;
        aA = triangle.aA;
        cA = triangle.cA;
        bD = triangle.bD;
        cD = triangle.cD;
        Blocked = triangle.Blocked;
        IsALeftOfC = triangle.IsALeftOfC;
    }

    /// <summary>
    /// When IsALeftOfC is true, left maps to a and aA and right maps to c and cA; when it is false,
    /// the mapping swaps. b, bD and cD are never touched by these properties.
    /// </summary>
    public Int2 LeftPoint
    {
        set
        {
            if (IsALeftOfC)
                a = value;
            else c = value;
        }
        get { 
            return IsALeftOfC ? a : c; }
    }
    public float LeftA
    {
        set
        {
            if (IsALeftOfC)
                aA = value;
            else cA = value;
        }
        get
        {
            return IsALeftOfC ? aA : cA;
        }
    }

    public Int2 RightPoint
    {
        set
        {
            if (IsALeftOfC)
                c = value;
            else a = value;
        }
        get
        {
            return IsALeftOfC ? c : a;
        }
    }
    public float RightA
    {
        set
        {
            if (IsALeftOfC)
                cA = value;
            else aA = value;
        }
        get
        {
            return IsALeftOfC ? cA : aA;
        }
    }


    /// <summary>
    /// Flipping this flag moves no data, but it swaps which stored point and value the left and
    /// right properties report.
    /// </summary>
    public bool IsALeftOfC;
  
}

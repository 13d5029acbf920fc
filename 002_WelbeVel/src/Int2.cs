/*
 * Holds a two-component float vector on the x and z axes, with component-wise arithmetic, exact
 * equality, length, and a unit direction rounded to two decimals. Each arithmetic operator returns
 * a new instance and leaves its operands unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class Int2
{
	public float x;
	public float z;

	public Int2(float _x, float _z)
    {
		x = _x;
		z = _z;   
    }

    public static bool operator == (Int2 lhs, Int2 rhs)
    {
		// Components are compared exactly, so values that differ only by float rounding count as
		// unequal.
		return lhs.x == rhs.x && lhs.z == rhs.z;
    }

    public static bool operator != (Int2 lhs, Int2 rhs)
    {
        return lhs.x != rhs.x || lhs.z != rhs.z;
    }

    public static Int2 operator - (Int2 lhs, Int2 rhs)
    {
        return new Int2(lhs.x - rhs.x, lhs.z - rhs.z);
    }

    public static Int2 operator + (Int2 lhs, Int2 rhs)
    {
        return new Int2(lhs.x + rhs.x, lhs.z + rhs.z);
    }

    public static Int2 operator -(Int2 lhs)
    {
        return new Int2(-lhs.x, -lhs.z);
    }

    public override string ToString()
    {
        return "(" + x + ", " + z + ")";
    }

    public float magnitude
    {
        get
        {
            return (float)Mathf.Sqrt(this.sqrMagnitude);
        }
    }

    public  float sqrMagnitude
    {
        get
        {
            return (float)(this.x * this.x + this.z * this.z);
        }
    }

    public Int2 normalized
    {
        get
        {
            float magn = magnitude;
            if (magn > 0.00001f)
            {
                // Each component is rounded to hundredths, so (3, 4) with magnitude 5 gives (0.6,
                // 0.8); lengths at or below 0.00001 give (0, 0).
                return new Int2(Mathf.Round(x / magn * 100) / 100f, Mathf.Round(z / magn * 100) / 100f);
            }
            else return new Int2(0, 0);
        }
    }
}

/*
 * Serializable integer range whose methods map a fraction onto Min..Max, forward, reversed or as
 * angles.
 */
using System;
using UnityEngine;


[Serializable]
public class MinMax
{
    public int Min;
    public int Max;

    public float Lerp(float a)
    {
        return Mathf.Lerp(Min, Max, a);
    }

    public float LerpAngle(float a)
    {
        return Mathf.LerpAngle(Min, Max, a);
    }

    public float LerpInvert(float a)
    {
        return Mathf.Lerp(Max, Min, a);
    }
}

/*
 * Plain serializable record holding a transform, an ID, triangles, two extreme points and two
 * percentages.
 */
using UnityEngine;
using System;

[Serializable]
public class AreaDamageData
{
    public Transform Player;
    public string ID;
    public Triangle[] triangles;
    public Int2 LeftMostPoint;
    public Int2 RightMostPoint;
    public float WidthPercentage;
    public float HeightPercentage;
}

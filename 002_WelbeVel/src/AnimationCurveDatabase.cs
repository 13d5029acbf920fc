/*
 * ScriptableObject asset holding a list of animation curves, each paired with a string ID, created
 * from the editor asset menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AnimationCurveDatabase", menuName = "WelbeVel/AnimationCurveDatabase", order = 3)]
[System.Serializable]
public class AnimationCurveDatabase : ScriptableObject
{
    /// <summary>
    /// AnimationCurve databse
    /// </summary>
    public List<Curve> Curves = new List<Curve>();

    [System.Serializable]
    public class Curve
    {
        public string ID;

        public AnimationCurve Acurve;
    }
}

/*
 * Asset storing water wave parameters, each packed into a Vector4, with wave directions split
 * across two vectors labelled AB and CD.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "WorldInfo", menuName = "Warships/WorldInfo", order = 1)]
public class WorldInfo : ScriptableObject
{
    [Header("Water Wave Settings")]
    public Vector4 PerVertexDisplacement;
    public Vector4 WaveAmplitude;
    public Vector4 WaveFrequency;
    public Vector4 WaveSteepness;
    public Vector4 WaveSpeed;

    public Vector4 WaveDirectionAB;
    public Vector4 WaveDirectionCD;
    public Vector4 Wavescale;
}

/*
 * A MonoBehaviour whose Start and Update are empty.
 */
using UnityEngine;

public class PathZoom : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}

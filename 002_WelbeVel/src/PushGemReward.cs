/*
 * MonoBehaviour component whose Start and Update callbacks perform no work.
 */
using UnityEngine;

public class PushGemReward : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}

/*
 * MonoBehaviour component whose Start and Update callbacks perform no work.
 */
using UnityEngine;

public class PushMoneyReward : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}

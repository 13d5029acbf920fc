using UnityEngine;

/// <summary>
/// Placeholder component; Start and Update are empty, so attaching it has no effect.
/// </summary>
public class PushDailySpinReward : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

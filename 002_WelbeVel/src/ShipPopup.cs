using UnityEngine;

/// <summary>
/// Empty MonoBehaviour whose two lifecycle methods have no body.
/// </summary>
public class ShipPopup : MonoBehaviour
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

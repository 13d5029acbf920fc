/*
 * Public handler a UI event can call to forward a fire press to EventManager.FireInput.
 */
using UnityEngine;

public class TempFireButtonFix : MonoBehaviour
{
    public void OnFireButton()
    {
        EventManager.FireInput();
    }
}

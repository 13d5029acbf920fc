using UnityEngine;

/// <summary>
/// Added to the hull renderer of enemy ships. While the renderer is seen by a camera it has the
/// ship's ShipInfo count how much of the ship is in sight, and it reports each change of its own
/// visibility.
/// </summary>
public class IsShipVisible : MonoBehaviour
{
    public System.Action<bool> OnVisibleChanged;

    private ShipInfo shipInfo;
    private bool isVisible;

    void Awake()
    {
        shipInfo = GetComponentInParent<ShipInfo>();
    }

    void OnBecameVisible()
    {
        SetVisible(true);
    }

    void OnBecameInvisible()
    {
        SetVisible(false);
    }

    void Update()
    {
        if (isVisible && shipInfo != null && shipInfo.OnVisibilityChanged != null)
            shipInfo.RaycastToCamera();
    }

    private void SetVisible(bool state)
    {
        if (isVisible == state)
            return;

        isVisible = state;
        if (OnVisibleChanged != null)
            OnVisibleChanged(isVisible);
    }
}

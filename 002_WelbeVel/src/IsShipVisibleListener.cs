using UnityEngine;

/// <summary>
/// Shows its Targets only while the ship's hull is visible, following the IsShipVisible below it.
/// Recycle shows them again and stops following, for when the ship goes back to its pool.
/// </summary>
public class IsShipVisibleListener : MonoBehaviour
{
    public GameObject[] Targets;

    private IsShipVisible visible;

    void OnEnable()
    {
        visible = GetComponentInChildren<IsShipVisible>();
        if (visible != null)
            visible.OnVisibleChanged += SetTargetsActive;
    }

    void OnDisable()
    {
        Unsubscribe();
    }

    public void Recycle()
    {
        Unsubscribe();
        SetTargetsActive(true);
    }

    private void Unsubscribe()
    {
        if (visible != null)
            visible.OnVisibleChanged -= SetTargetsActive;
        visible = null;
    }

    private void SetTargetsActive(bool state)
    {
        if (Targets == null)
            return;

        for (int i = 0; i < Targets.Length; i++)
        {
            if (Targets[i] != null)
                Targets[i].SetActive(state);
        }
    }
}

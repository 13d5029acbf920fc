/*
 * Toggles an optional construction object and does nothing when none is assigned.
 */
using UnityEngine;

public class SettlementBuilding : MonoBehaviour
{
    public GameObject construction;


    public void SetConstructionActive(bool value)
    {
        if(construction != null)
        {
            construction.SetActive(value);
        }
    }
}

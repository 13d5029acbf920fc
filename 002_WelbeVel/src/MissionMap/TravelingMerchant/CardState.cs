/*
 * Two-state card lock flag; UnLocked comes first, so default values read UnLocked.
 */
using UnityEngine;

namespace MissionMap.TravelingMerchant
{
    public enum CardState
    {
        UnLocked,
        Locked,
    }
}

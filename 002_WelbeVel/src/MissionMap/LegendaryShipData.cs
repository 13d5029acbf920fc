/*
 * A legendary ship asset that can be made from the Create menu; it adds nothing to its base class.
 */
using UnityEngine;

namespace MissionMap {
    [System.Serializable]
    [CreateAssetMenu(fileName = "LegendaryShipData", menuName = "Warships/LegendaryShip/LegendaryShipData", order = 1)]
    public class LegendaryShipData : LegendaryShipDataBase
    {
        
    }
}

using UnityEngine;

/// <summary>
/// Sits on the root of a ship prefab and names the data the ship is built from: ShipData for ships
/// the player can sail, EnemyData for enemy ships and ground defences. CharacterShip.InitializeShip
/// reads the gun slots from it.
/// </summary>
public class ShipObject : MonoBehaviour
{
    public ShipDataObject ShipData;
    public ShipDataObject EnemyData;

    [SerializeField]
    private ShipInfo shipInfo;

    /// <summary>
    /// The ShipInfo set on the prefab, else the first one on this object or its children.
    /// </summary>
    public ShipInfo ShipInfo
    {
        get
        {
            if (shipInfo == null)
                shipInfo = GetComponentInChildren<ShipInfo>();
            return shipInfo;
        }
    }

    public GameObject GameObject
    {
        get { return gameObject; }
    }
}

/*
 * Menu data asset that adds a shop prefab to the base MenuBaseData fields.
 */
using UnityEngine;

namespace WelbeVel.Hub
{
    [System.Serializable, CreateAssetMenu(fileName = "ShopData", menuName = "Warships/Hub/ShopData")]
    public class ShopData : MenuBaseData
    {
        [Header("Menu prefab")]
        public GameObject ShopPrefab;
    }
}

/*
 * Map icon subclass for legendary ships that adds a level text field and an array of transforms,
 * both set in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MissionMap
{
    public class MapIconLegendaryShip : MapIconUI
    {
        [Header("MapIcon Legendary Ship")]
        public Text LevelText;
        public Transform[] RotateObjects;

        Transform player;

        public void Start()
        {
        }

        public override void UpdateMapIcon()
        {
        }
    }
}

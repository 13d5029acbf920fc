/*
 * Plain data pairing a faction and a location with enemy and friend shop data.
 */
using UnityEngine;
using WelbeVel.Hub;
using WelbeVel.Pirates.Enums;

namespace WelbeVel.Quests {
    public class NationsInfo {

        public Factions Faction;

        public LocationID Location;

        public ShopData[] Enemies;

        public ShopData[] Friends;

    }

}

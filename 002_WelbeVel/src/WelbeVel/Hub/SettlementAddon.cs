/*
 * Menu addon holding a faction, a location and a difficulty; its AddonComponentType keeps the base
 * value of null.
 */
using UnityEngine;
using WelbeVel.Pirates.Enums;
using WelbeVel.Quests;

namespace WelbeVel.Hub
{
    public class SettlementAddon : MenuAddon
    {
        public Factions Faction;
        public LocationID Location;
        public Difficulty Difficulty;

    }
}

/*
 * Serializable data for one main quest: its ID, level gate, enemy ship type, mission location,
 * reward and experience.
 */
using UnityEngine;
using WelbeVel.Quests;

[System.Serializable]
public class MainQuestProperties
{
    public MainQuestID ID;
    public int LevelRequired;
    public ShipType Enemy;
    public LocationID MissionLocation;
    public int Reward;
    public int Experience;
}

/*
 * Holds the reward rules for a board of reward tiles. RewardTypes sets how many of each reward are
 * needed, and TileLayout sets how many tiles of each reward appear on the board. Values set in the
 * inspector replace these defaults on saved instances.
 */
using UnityEngine;

public class MemoryCalculator : MonoBehaviour
{

    [HideInInspector]
    public int PlayerTurns = 2;

    [Header("Combinations of Rewards")]
    public RewardType[] RewardTypes = new RewardType[]
    {
        new RewardType(Rewards.Gold, 1),
        new RewardType(Rewards.Gems, 1),
        new RewardType(Rewards.Token, 2),
        new RewardType(Rewards.Ship, 2),
        new RewardType(Rewards.Mesh, 2),
        new RewardType(Rewards.Sail, 2),
        new RewardType(Rewards.Flag, 2),
        new RewardType(Rewards.Particle, 2)
    };

    /// <summary>
    /// The defaults give 2 tiles for each of the 8 rewards, which makes a 16-tile board.
    /// </summary>
    [Header("How often a type appears on the board")]
    public RewardType[] TileLayout = new RewardType[]
    {
        new RewardType(Rewards.Gold, 2),
        new RewardType(Rewards.Gems, 2),
        new RewardType(Rewards.Token, 2),
        new RewardType(Rewards.Ship, 2),
        new RewardType(Rewards.Mesh, 2),
        new RewardType(Rewards.Sail, 2),
        new RewardType(Rewards.Flag, 2),
        new RewardType(Rewards.Particle, 2)
    };
    
    public enum Rewards
    {
        Gold = 0,
        Gems,
        Token,
        Ship,
        Mesh,
        Sail,
        Flag,
        Particle,
        /// <summary>
        /// Not a reward; its value of 8 equals the number of rewards listed before it.
        /// </summary>
        NumberOfTypes
    }

    [System.Serializable]
    public class RewardType
    {
        public Rewards Type;
        public int AmountNeeded;

        public RewardType(Rewards type, int amount)
        {
            Type = type;
            AmountNeeded = amount;
        }

    }
}

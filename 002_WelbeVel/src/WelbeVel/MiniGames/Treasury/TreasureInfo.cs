/*
 * Serializable entry pairing a treasure chest name with an amount and a custom level that defaults
 * to -1.
 */
using System;
using WelbeVel.MiniGames.Treasury;

namespace WelbeVel.MiniGames.Treasury
{
    [Serializable]
    public class TreasureInfo
    {
        [TreasureChestId]
        public string Name;
        public int Amount;
        public int CustomLevel = -1;
        public TreasureInfo()
        {
        }
    }
}

/*
 * Computes how much experience each level needs and how much experience killing an enemy gives,
 * scaled by the ratio of enemy power to player power. Both results come from one private loop that
 * adds an amount per level to a starting total.
 */
using UnityEngine;

namespace WelbeVel.Pirates.XP
{
    public class XpManager
    {
        static float StartXP = 400;
        static float BaseXP = 100;
        static int XpJumpInterval = 10;
        static float EnemyKillMulitplier = 1.1f;
        static float MaxPowerDiffMultipler = 4;

        public static int GetXpRequiredForLevel(int level)
        {
            return GetXpRequiredForLevel(level, XpJumpInterval);
        }

        public static int GetXpFromKilledEnemy(int playerLevel, float PlayerPowerLevel, float EnemyPowerLevel)
        {
            float diff = EnemyPowerLevel / PlayerPowerLevel;
            // With d as enemy power divided by player power, the multiplier is 4d²/(d²+3). It is 1
            // at equal power, approaches 4 for much stronger enemies and approaches 0 for much
            // weaker ones.
            float multi = (MaxPowerDiffMultipler * Mathf.Pow(diff, 2)) / (Mathf.Pow(diff, 2) + (MaxPowerDiffMultipler - 1));
            // An offset of -1 delays each jump by one level. At level 1 and equal power this gives
            // floor(600/6.1) = 98.
            float xp = (GetXpRequiredForLevel(playerLevel, XpJumpInterval, -1) / (EnemyKillMulitplier * playerLevel + 5f)) * multi;
            return Mathf.FloorToInt(xp);
        }

        static int GetXpRequiredForLevel(int playerLevel, int jumpInterval, int intervalOffset = 0)
        {
            float xp = StartXP;

            for (int level = 1; level < playerLevel + 1; level++)
            {
                // The division is between integers. Each level adds 100·((level+20)/10), so levels
                // 1–9 add 200 each and level 10 adds 300, and reaching level 10 needs 2500.
                xp += BaseXP * Mathf.Floor((level + (jumpInterval + 10) + intervalOffset) / jumpInterval);
            }

            return Mathf.FloorToInt(xp);
        }
    }
}

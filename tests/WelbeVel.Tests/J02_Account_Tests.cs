/*
 * Exercises the Account singleton after SecurePlayerPrefs is wiped. The tests check the starting
 * gold and gem balances, that a purchase spends only when the balance covers the price, and that
 * experience rolls over several levels at once. They also check XpManager's required-experience
 * and enemy-experience formulas. The XpManager test calls only static methods and reads no account
 * state.
 */
using UnityEngine;
using WelbeVel.Pirates.XP;
using Xunit;

namespace WelbeVel.Tests
{
    /// <summary>J02 Account: currencies, purchases with them, experience and level-ups.</summary>
    public class J02_Account_Tests : GameTest
    {
        [Fact]
        public void NewAccount_BuysWithGoldOnlyWhenItCovers_AndRefusesOtherwise()
        {
            // Wiping the saved prefs before reading Account.Instance keeps earlier tests' saves
            // from changing the expected start of 0 gold and 5 gems.
            SecurePlayerPrefs.DeleteAll();
            Account account = Account.Instance;
            Assert.Equal(0, account.HardCurrency);
            Assert.Equal(5, account.IAPCurrency);

            account.HardCurrencyProperty.AddCurrency(100);
            Assert.True(account.PurchaseItem(60, CurrencyType.HardCurrency));
            Assert.Equal(40, account.HardCurrency);
            // 60 of the 100 gold is spent, leaving 40; a price of 41 exceeds that, so the call
            // returns false and the balance stays at 40.
            Assert.False(account.PurchaseItem(41, CurrencyType.HardCurrency));
            Assert.Equal(40, account.HardCurrency);
            // The same rule holds for gems: 6 is more than the starting 5, so nothing is taken.
            Assert.False(account.PurchaseItem(6, CurrencyType.IAPCurrency));
            Assert.Equal(5, account.IAPCurrency);
        }

        [Fact]
        public void GainExperience_CarriesLeftoverIntoTheNextLevelAndPaysAGemEveryFifthLevel()
        {
            SecurePlayerPrefs.DeleteAll();
            Account account = Account.Instance;
            account.CurrentPlayerShipData = ScriptableObject.CreateInstance<PlayerShipData>(); // named in the level-up event
            // A level-up checks the quest lines; the assets aren't in the tree, so they stand as lines with no quest left.
            Database.Instance.MainQuestline = ScriptableObject.CreateInstance<MainQuestline>();
            // Empty property arrays give the level-up's quest check no entries to visit.
            Database.Instance.MainQuestline.MainQuestLineProperties = new MainQuestProperties[0];
            Database.Instance.StoryQuestline = ScriptableObject.CreateInstance<StoryQuestline>();
            Database.Instance.StoryQuestline.StoryQuestLineProperties = new StoryQuestProperties[0];
            // Starting at level 3 means need3 brings the account to level 4 and need4 brings it to
            // level 5.
            account.Level = 3;
            int gems = account.IAPCurrency;
            int need3 = XpManager.GetXpRequiredForLevel(3);
            int need4 = XpManager.GetXpRequiredForLevel(4);

            // Trace: need3 is spent reaching 4 and need4 is spent reaching 5, so the remaining 7
            // stays as experience in level 5.
            account.GainExperience(need3 + need4 + 7, true, true);

            Assert.Equal(5, account.Level);
            Assert.Equal(7, account.Experience);
            Assert.Equal(gems + 1, account.IAPCurrency); // displayed level 5 reached
        }

        [Fact]
        public void XpRequiredGrowsWithLevel_AndStrongerEnemiesGiveMoreXp()
        {
            // Level 1 needs 600; the comment below gives the step sizes that lead to 2500 at level
            // 10.
            Assert.Equal(600, XpManager.GetXpRequiredForLevel(1));
            // Each step counts by its own level: levels 1 to 9 add 200 each and level 10 adds 300.
            Assert.Equal(2500, XpManager.GetXpRequiredForLevel(10));
            Assert.True(XpManager.GetXpRequiredForLevel(20) > XpManager.GetXpRequiredForLevel(19));
            // Only the third argument changes between these calls: doubling it from 100 must raise
            // the XP and halving it must lower it, measured against the equal case.
            int even = XpManager.GetXpFromKilledEnemy(10, 100f, 100f);
            Assert.True(XpManager.GetXpFromKilledEnemy(10, 100f, 200f) > even);
            Assert.True(XpManager.GetXpFromKilledEnemy(10, 100f, 50f) < even);
        }
    }
}

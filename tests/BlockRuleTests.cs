using Ixberex;
using SydaTia.Game;
using Xunit;
using BlockItemData = SydaTia.Game.BlockData.BlockItemData;

namespace Tests
{
    /// <summary>
    /// The rules under the block jobs: BlockItemData's income, costs and counts, BlockData's list,
    /// and the checks that refuse an unlock or an upgrade. Expected values are worked out from
    /// Config/BlockConfig.txt and the formulas in BlockData.cs (speed scale 0.5, no talents unless
    /// a test buys one).
    /// </summary>
    public class BlockRuleTests
    {
        [Fact]
        public void IncomeFollowsLevelAndStarAndWorkersAndPlacesGrowEveryTenLevels()
        {
            using (GameHost game = new GameHost())
            {
                // Block 1002: IncomeBase 16, IncomeIncreaseNum 3, IncomeInterval 3, People|Place 10|10.
                Assert.Equal("32", new BlockItemData(1002, 1, 1, true).GetIncome().ToString());
                // (16 + 3 * 4) * star ratio 1, 3, 9, then * 10 / 5.
                Assert.Equal("56", new BlockItemData(1002, 1, 5, true).GetIncome().ToString());
                Assert.Equal("168", new BlockItemData(1002, 2, 5, true).GetIncome().ToString());
                Assert.Equal("504", new BlockItemData(1002, 3, 5, true).GetIncome().ToString());
                // Level 10: income (16 + 27) * 2 = 86, two workers: 86 * 2 / 3 = 57, * 5 / 10 = 28.
                Assert.Equal("28", new BlockItemData(1002, 1, 10, true).GetIncomePerSec().ToString());
                // The current level's income stays its own after other levels and stars are asked for.
                BlockItemData asked = new BlockItemData(1002, 1, 5, true);
                asked.GetIncome(8);
                asked.GetIncome(5, 3);
                Assert.Equal("56", asked.GetIncome(5).ToString());
                // The upgrade delta compares incomes scaled alike: 62 at level 6 less 56.
                Assert.Equal("6", asked.GetIncomeUpgradeDelta().ToString());

                BlockItemData data = new BlockItemData(1002, 1, 1, true);
                Assert.Equal(1, data.GetFellowCount(9));
                Assert.Equal(2, data.GetFellowCount(10));
                Assert.Equal(7, data.GetFellowCount(60));
                Assert.Equal(1, data.GetPlaceCount(10));
                Assert.Equal(2, data.GetPlaceCount(11));
                Assert.Equal(6, data.GetPlaceCount(60));
            }
        }

        [Fact]
        public void UpgradeCostGrowsByLevelAndStarAndTheCostTalentCutsIt()
        {
            using (GameHost game = new GameHost())
            {
                // Block 1010: UpgradeBaseCost 65700, UpgradeIncreaseCost 1.07; 1.07^9 = 1.838 -> 183%.
                Assert.Equal("65700", new BlockItemData(1010, 1, 1, true).GetUpgradeCost().ToString());
                Assert.Equal("120231", new BlockItemData(1010, 1, 10, true).GetUpgradeCost().ToString());
                Assert.Equal("240462", new BlockItemData(1010, 2, 10, true).GetUpgradeCost().ToString());
                Assert.Equal("480924", new BlockItemData(1010, 3, 10, true).GetUpgradeCost().ToString());

                // Talent 5 (SkillValue 5) at level 2 takes 10% off: 240462 * 90 / 100.
                TalentData talents = TSingleton<GameDataMgr>.S.GetTalentData();
                talents.OnTalentUpgrade(talents.GetTalentData(5));
                talents.OnTalentUpgrade(talents.GetTalentData(5));
                Assert.Equal("216415", new BlockItemData(1010, 2, 10, true).GetUpgradeCost().ToString());

                // An open block keeps its cost until the costs are refreshed.
                BlockItemData first = GameHost.blocks.GetBlockItemData(1001);
                Assert.Equal("10", first.GetUpgradeCost().ToString());
                GameHost.blocks.RefreshAllBlockItemUpgradeCost();
                Assert.Equal("9", first.GetUpgradeCost().ToString());
            }
        }

        [Fact]
        public void EachWatchedAdStandsForOneMissingLevelAndAtLeastOneIsNeeded()
        {
            using (GameHost game = new GameHost())
            {
                // Block 1004 asks for level 5.
                BlockItemData data = GameHost.blocks.GetBlockItemData(1004);
                Assert.False(data.CheckLevelUnlockEnable());
                Assert.False(data.CheckWatchedAdEnough());
                for (int i = 0; i < 3; i++)
                {
                    data.OnWatchedUnlockAd();
                }
                Assert.False(data.CheckWatchedAdEnough());
                data.OnWatchedUnlockAd();
                Assert.True(data.CheckWatchedAdEnough());

                GameHost.player.SetLevel(3);
                BlockItemData other = GameHost.blocks.GetBlockItemData(1005);
                other.OnWatchedUnlockAd();
                Assert.False(other.CheckWatchedAdEnough());
                // Level 7 is asked: two ads at level 5.
                GameHost.player.SetLevel(5);
                Assert.True(data.CheckLevelUnlockEnable());
                other.OnWatchedUnlockAd();
                Assert.True(other.CheckWatchedAdEnough());

                // At the asked level (8 for block 1006) one ad is still needed.
                GameHost.player.SetLevel(8);
                Assert.False(GameHost.blocks.GetBlockItemData(1006).CheckWatchedAdEnough());
            }
        }

        [Fact]
        public void BlockListKnowsItsHighestOpenBlockIncomeAndBosses()
        {
            using (GameHost game = new GameHost())
            {
                BlockData blocks = GameHost.blocks;
                Assert.Equal(1001, blocks.GetMaxUnlockedBlockId());
                blocks.OnBlockUnlocked(blocks.GetBlockItemData(1003));
                Assert.Equal(1003, blocks.GetMaxUnlockedBlockId());
                // Only open blocks earn: 1001 makes 2/s, 1003 (41 * 2 = 82 * 1 / 3 * 5 / 10) 13/s.
                Assert.Equal("15", blocks.GetTotalCoinIncreaseSpeed().ToString());

                // A boss at BossPosition p guards block p + 1: bosses 1 to 4 sit at 1005, 1011, 1017, 1023.
                Assert.Equal(1, blocks.GetBlockItemData(1006).bossId);
                Assert.Equal(4, blocks.GetBlockItemData(1024).bossId);
                Assert.Equal(0, blocks.GetBlockItemData(1005).bossId);
                // A saved boss id is not trusted: the next start takes it from the table again.
                blocks.GetBlockItemData(1012).bossId = 9;
                TSingleton<GameDataMgr>.S.Save();
                game.Restart();
                Assert.Equal(2, GameHost.blocks.GetBlockItemData(1012).bossId);
                Assert.True(GameHost.blocks.GetBlockItemData(1003).isUnlocked);
            }
        }

        [Fact]
        public void TooFewCoinsOrTooLowALevelRefuseUnlockAndUpgrade()
        {
            using (GameHost game = new GameHost())
            {
                GameHost.player.AddCoinNum(-GameHost.player.GetCoinNum());
                BlockItemData second = GameHost.blocks.GetBlockItemData(1002);
                BlockItemData first = GameHost.blocks.GetBlockItemData(1001);
                GameHost.Click(GameHost.Tile(1002), "m_UnlockBtn");
                GameHost.Click(GameHost.Tile(1001), "m_UpgradeBtn");
                Assert.False(second.isUnlocked);
                Assert.Equal(1, first.upgradeLevel);
                Assert.Equal("0", GameHost.player.GetCoinNum().ToString());

                // Block 1004 asks for level 5: at level 1 coins can't buy it; its button shows an ad.
                GameHost.player.AddCoinNum(10000);
                BlockJobTests.RestartWithBlocksOpen(game, 1003);
                BigInteger coins = GameHost.player.GetCoinNum();
                GameHost.Click(GameHost.Tile(1004), "m_UnlockBtn");
                Assert.False(GameHost.blocks.GetBlockItemData(1004).isUnlocked);
                Assert.Equal(coins, GameHost.player.GetCoinNum());
            }
        }
    }
}

/*
 * Checks game rules against the real config tables in the test output's Resources/Config folder
 * and against a booted game held by GameHost. Each test that touches player, talent, mission or
 * block state opens its own GameHost in a using block, so that state lasts only for the test. The
 * table tests parse straight into the static TD*ConfigTable classes, which keep whatever was
 * parsed last. Mission tests read progress through Percent, so each step first moves the current
 * mission with OnMissionDone and then changes what that mission measures.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules the feature jobs rest on: talents, missions, bosses, and the boss, talent and
    /// telephone tables.
    /// </summary>
    public class FeatureRuleTests
    {
        /// <summary>
        /// Returns a table's raw bytes, since each table's Parse takes bytes; name is the file name
        /// without .txt, resolved under the test binary's folder.
        /// </summary>
        private static byte[] Table(string name)
        {
            return File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources", "Config", name + ".txt"));
        }

        /// <summary>
        /// Progress of whichever mission is current, as a fraction; the cases below show it running
        /// from 0 and stopping at 1.
        /// </summary>
        private static float Percent()
        {
            return TSingleton<MissionMgr>.S.GetCurMissionItem().percent;
        }

        [Fact]
        public void TalentBuyIsRefusedWhenShortOrCappedAndTalentOneAddsToEveryRatio()
        {
            using (GameHost game = new GameHost())
            {
                TalentData talents = TSingleton<GameDataMgr>.S.GetTalentData();
                // Talent 3 at level 9 sits at the cap, while talent 2 at 4 still has levels left
                // and serves for the short-of-diamonds case.
                talents.GetTalentData(2).level = 4;
                talents.GetTalentData(3).level = 9;
                // Adds the difference to the starting balance, so the player holds exactly 100
                // diamonds whatever the save started with.
                GameHost.player.AddDiamondNum(100 - GameHost.player.GetDiamondNum());
                GameHost.Click(GameHost.Panel(UIID.MainGamePanel), "m_TalentBtn");
                // Half a second of game time passes before the panel's items are walked.
                game.Run(0.5f);
                AbstractPanel panel = GameHost.Panel(UIID.TalentPanel);
                TalentItem expItem = null;
                foreach (TalentItem item in panel.GetComponentsInChildren<TalentItem>())
                {
                    int id = GameHost.Get<int>(item, "m_TalentId");
                    if (id == 2)
                    {
                        expItem = item;
                    }
                    else if (id == 3)
                    {
                        // Level 9 is the top: the click is ignored though its 100 are there.
                        Assert.Equal(1f, GameHost.Get<Image>(item, "m_ProgressBar").fillAmount);
                        GameHost.Click(item, "m_BuyBtn");
                    }
                }
                // Balance and level both unchanged show that the capped buy was refused, not
                // charged.
                Assert.Equal(100, GameHost.player.GetDiamondNum());
                Assert.Equal(9, talents.GetTalentData(3).level);

                // 100 - 51 leaves 49 diamonds, short of the price of talent 2's next level, so its
                // buy button is disabled.
                GameHost.player.AddDiamondNum(-51);
                Assert.False(GameHost.Get<Button>(expItem, "m_BuyBtn").enabled);
                // Clicking anyway must change nothing: 49 diamonds and level 4 stay.
                GameHost.Click(expItem, "m_BuyBtn");
                Assert.Equal(49, GameHost.player.GetDiamondNum());
                Assert.Equal(4, talents.GetTalentData(2).level);

                // The data caps at 9 too, yet the upgrade still counts for an UpgradeSkill mission.
                TSingleton<GameDataMgr>.S.GetMissionData().OnMissionDone(6);
                // With mission 7 current, OnUpgrade on the capped talent keeps level 9 but still
                // raises talentUpgradedNum from 0 to 1.
                talents.GetTalentData(3).OnUpgrade();
                Assert.Equal(9, talents.GetTalentData(3).level);
                Assert.Equal(1, TSingleton<GameDataMgr>.S.GetMissionData().talentUpgradedNum);

                // One more level each for talent 1, whose table type is AllIncom, and talent 5,
                // the StreetEnhance talent.
                talents.GetTalentData(1).OnUpgrade();
                talents.GetTalentData(5).OnUpgrade();
                GameConfig config = TSingleton<GameConfig>.S;
                // Each expected ratio is written as a sum of parts and compared to four decimal
                // places, so float rounding in the sums cannot fail it; the street ratio carries
                // 0.05 more than the phone and casino ratios.
                Assert.Equal(0.1f + 0.9f, config.GetOfflineRatio(), 4);
                Assert.Equal(0.1f, config.GetPhoneVipRatio(), 4);
                Assert.Equal(0.1f + 0.05f, config.GetStreetIncomeRatio(), 4);
                Assert.Equal(0.1f, config.GetCasinoIncomeRatio(), 4);
                Assert.Equal(0.05f, config.GetUpgradeDecreaseRatio(), 4);

                // An unknown talent id is added at level 0.
                Assert.Equal(0, talents.GetTalentData(42).level);
                // The lookup is not read-only: asking for id 42 also leaves a new entry in
                // talentDataList.
                Assert.Contains(talents.talentDataList, t => t.talentId == 42);
            }
        }

        [Fact]
        public void MissionProgressFollowsEachMissionType()
        {
            using (GameHost game = new GameHost())
            {
                MissionData missions = TSingleton<GameDataMgr>.S.GetMissionData();
                BlockData blocks = GameHost.blocks;

                // 1: unlock up to 1004; ids count from 1000, so 1001 is a quarter of the way.
                Assert.Equal(0.25f, Percent(), 4);
                // Unlocking through 1003 gives (1003 - 1000) / (1004 - 1000) = 0.75.
                GameHost.UnlockBlocksTo(1003);
                Assert.Equal(0.75f, Percent(), 4);
                // Coins count only while a cash mission is on.
                GameHost.player.AddCoinNum(4000);
                // missionCashNum is a string and stays "0", because the current mission measures
                // blocks, not coins.
                Assert.Equal("0", missions.missionCashNum);

                // 2: collect 5000 coins; spending does not count.
                missions.OnMissionDone(1);
                Assert.Equal(0f, Percent());
                GameHost.player.AddCoinNum(2500);
                GameHost.player.AddCoinNum(-1000);
                // Only the 2500 gained counts: 2500 / 5000 = 0.5, and the 1000 spent is not taken
                // back off.
                Assert.Equal(0.5f, Percent(), 4);

                // 3: block 1001 to the top level (60). A call answered now does not count.
                missions.OnMissionDone(2);
                // Progress is the block's level over the top level: 15 / 60 = 0.25.
                blocks.GetBlockItemData(1001).upgradeLevel = 15;
                Assert.Equal(0.25f, Percent(), 4);
                missions.OnPhoneAnswered();
                // The answer came while mission 3 was current and is not kept, so mission 4 below
                // starts from 0.
                Assert.False(missions.isCallAnswered);

                // 4: answer a call.
                missions.OnMissionDone(3);
                Assert.Equal(0f, Percent());
                missions.OnPhoneAnswered();
                // A call mission is all or nothing: one answer moves it from 0 to 1.
                Assert.Equal(1f, Percent());

                // 6: defeat one boss.
                missions.OnMissionDone(5);
                Assert.Equal(0f, Percent());
                TSingleton<GameDataMgr>.S.GetBossData().OnBossKilled(1);
                Assert.Equal(1f, Percent());

                // 8: eight stars on unlocked blocks; a locked block's stars do not count.
                missions.OnMissionDone(7);
                blocks.GetBlockItemData(1002).starLevel = 3;
                blocks.GetBlockItemData(1010).starLevel = 3;
                // Block 1010 lies past the unlocked range ending at 1003, so its 3 stars are left
                // out; 5 of 8 is 1002's 3 stars plus 2 already held by other unlocked blocks.
                Assert.Equal(5f / 8f, Percent(), 4);

                // 10: two blocks at the top level, locked ones included.
                missions.OnMissionDone(9);
                blocks.GetBlockItemData(1001).upgradeLevel = 60;
                // Only block 1001 is at 60 so far: 1 of 2 blocks gives 0.5.
                Assert.Equal(0.5f, Percent(), 4);
                blocks.GetBlockItemData(1020).upgradeLevel = 60;
                // 1020 is locked, yet reaching 60 still counts here, unlike the stars above.
                Assert.Equal(1f, Percent());
            }
        }

        [Fact]
        public void MissionDoneResetsProgressAndTheLastOneCompletesAll()
        {
            using (GameHost game = new GameHost())
            {
                MissionData missions = TSingleton<GameDataMgr>.S.GetMissionData();
                missions.OnMissionDone(1);
                GameHost.player.AddCoinNum(6000);
                // 6000 coins against a 5000 goal would be 1.2, but progress reads exactly 1.
                Assert.Equal(1f, Percent());
                missions.OnMissionDone(2);
                Assert.Equal("0", missions.missionCashNum);
                Assert.Equal(3, missions.curMissionId);
                Assert.False(missions.allComplete);

                // 27 is the last mission: finishing it keeps curMissionId at 27 instead of moving
                // to 28, and sets allComplete.
                missions.OnMissionDone(27);
                Assert.Equal(27, missions.curMissionId);
                Assert.True(missions.allComplete);
                GameHost.Click(GameHost.Panel(UIID.MainGamePanel), "m_TaskBtn");
                AbstractPanel panel = GameHost.Panel(UIID.TaskPanel);
                // With every mission done, the task panel hides its mission body and shows only
                // the completion text.
                Assert.False(GameHost.Get<GameObject>(panel, "m_TaskBody").activeSelf);
                Assert.Equal("ALL MISSIONS COMPLETED,CONGRATULATE !", GameHost.Get<Text>(panel, "m_AllCompleteText").text);
            }
        }

        [Fact]
        public void BossDataKeepsKillsInOrderAndOneCooldownAndProgressPerBoss()
        {
            // BossData is built and used directly, without a GameHost.
            BossData bosses = new BossData();
            Assert.Equal(0, bosses.GetLastBossId());
            bosses.OnBossKilled(2);
            bosses.OnBossKilled(1);
            bosses.OnBossKilled(2);
            // A repeat kill is not recorded again; the list keeps first-kill order, so the last id
            // is 1 even though 2 was killed most recently.
            Assert.Equal(new List<int> { 2, 1 }, bosses.killedBossIdList);
            Assert.Equal(1, bosses.GetLastBossId());
            Assert.False(bosses.IsBossKilled(3));

            // A boss with no cooldown entry reads as not cooling, with 0 seconds left.
            Assert.False(bosses.IsBossCDing(1));
            Assert.Equal(0, bosses.GetCDTime(1));
            bosses.SetFightBossCD(1, 30);
            bosses.SetFightBossCD(1, 10);
            // Setting a cooldown twice for one boss replaces its entry instead of adding one, and
            // the later value, 10, wins.
            Assert.Single(bosses.fightBossCDList);
            Assert.Equal(10, bosses.GetCDTime(1));
            // IsFightingBoss is false here, with a cooldown and no progress, and true below, with
            // progress and no cooldown.
            Assert.False(bosses.IsFightingBoss(1));

            bosses.SetFightBossProgress(1, 5);
            Assert.Equal(5, bosses.GetProgressTime(1));
            // Progress and cooldown are kept apart: adding progress leaves the 10-second cooldown
            // as it was.
            Assert.Equal(10, bosses.GetCDTime(1));
            bosses.RemoveFightBossCD(1);
            Assert.False(bosses.IsBossCDing(1));
            Assert.True(bosses.IsFightingBoss(1));
            bosses.RemoveFightBossProgress(1);
            Assert.Equal(0, bosses.GetProgressTime(1));
        }

        [Fact]
        public void BossTableParsesWheelAndLootAndKnowsTheBossPositions()
        {
            // A decimal wheel time reads the same on a device whose culture writes 7,5.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE writes decimals with a comma, so a parser that follows the current culture
            // would misread 7.5.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // Every "\t10\t180\t" run in the table text becomes "\t7.5\t180\t"; wheel 4 reads
                // time 10 and speed 180 from the real table, so its row is among those changed.
                TDBossConfigTable.Parse(System.Text.Encoding.UTF8.GetBytes(System.Text.Encoding.UTF8.GetString(Table("BossConfig")).Replace("\t10\t180\t", "\t7.5\t180\t")));
                Assert.Equal(7.5f, TDBossConfigTable.GetWheelData(4).totalTime);
            }
            finally
            {
                // Restored in finally so later tests never run under de-DE, even when the
                // assertion fails.
                CultureInfo.CurrentCulture = culture;
            }

            // Parsing the real bytes again replaces the edited table, because the static table
            // keeps only the last parse.
            TDBossConfigTable.Parse(Table("BossConfig"));

            TDBossConfigTable.WheelData wheel = TDBossConfigTable.GetWheelData(4);
            Assert.Equal(10f, wheel.totalTime);
            Assert.Equal(180f, wheel.roateSpeed);
            // Wheel items and bonuses come back as type and count pairs in table order.
            Assert.Equal(new[]
            {
                new KeyValuePair<TDBossConfigTable.WheelItemType, int>(TDBossConfigTable.WheelItemType.Bullet, 5),
                new KeyValuePair<TDBossConfigTable.WheelItemType, int>(TDBossConfigTable.WheelItemType.Skull, 3),
            }, wheel.wheelItemList);
            Assert.Equal(new[]
            {
                new KeyValuePair<TDBossConfigTable.BossBonusType, int>(TDBossConfigTable.BossBonusType.Coin, 5000),
                new KeyValuePair<TDBossConfigTable.BossBonusType, int>(TDBossConfigTable.BossBonusType.Exp, 40),
            }, TDBossConfigTable.GetBossBonusData(2));

            Assert.Equal(200, TDBossConfigTable.GetBossHP(2));
            Assert.Equal(25, TDBossConfigTable.GetATKTime(2));
            Assert.Equal(10, TDBossConfigTable.GetATKPower(2));
            // A boss is placed at block 1011 but not at its neighbour 1012.
            Assert.True(TDBossConfigTable.CheckShouldCreateBoss(1011));
            Assert.False(TDBossConfigTable.CheckShouldCreateBoss(1012));

            // Unknown ids give null from the wheel and bonus lookups, and -1 from the HP lookup.
            Assert.Null(TDBossConfigTable.GetWheelData(99));
            Assert.Null(TDBossConfigTable.GetBossBonusData(99));
            Assert.Equal(-1, TDBossConfigTable.GetBossHP(99));
        }

        [Fact]
        public void TalentTableParsesOneCostPerLevel()
        {
            TDPassiveSkillConfigTable.Parse(Table("PassiveSkillConfig"));
            // Init runs after Parse and before any GetTalentItemData lookup.
            TDPassiveSkillConfigTable.Init();

            TDPassiveSkillConfigTable.TalentItemData money = TDPassiveSkillConfigTable.GetTalentItemData(1);
            Assert.Equal(TDPassiveSkillConfigTable.TalentType.AllIncom, money.type);
            // One cost per level: ten entries cover levels 0 to 9, the cap seen in the talent
            // test.
            Assert.Equal(10, money.costList.Count);
            Assert.All(money.costList, c =>
            {
                Assert.Equal(TDPassiveSkillConfigTable.CostType.RMB, c.costType);
                Assert.Equal(499, c.num);
            });

            TDPassiveSkillConfigTable.TalentItemData street = TDPassiveSkillConfigTable.GetTalentItemData(5);
            Assert.Equal(TDPassiveSkillConfigTable.TalentType.StreetEnhance, street.type);
            Assert.Equal(5, street.skillValue);
            Assert.Equal("Passive_Des5", street.description);
            for (int level = 0; level < 10; level++)
            {
                Assert.Equal(TDPassiveSkillConfigTable.CostType.Diamond, street.costList[level].costType);
                // The cost at level index n is 10 * (n + 1) diamonds: 10 at level 0, 100 at level
                // 9.
                Assert.Equal(10 * (level + 1), street.costList[level].num);
            }
            // Id 11 has no row, so the lookup gives null.
            Assert.Null(TDPassiveSkillConfigTable.GetTalentItemData(11));
        }

        [Fact]
        public void TelephoneRewardIsRolledBetweenMinAndBelowMax()
        {
            TDTelephoneConfigTable.Parse(Table("TelephoneConfig"));
            Assert.Equal(3, TDTelephoneConfigTable.count);
            Assert.Equal("Diamond", TDTelephoneConfigTable.GetData(2).type);

            HashSet<int> seen = new HashSet<int>();
            // 300 rolls make it all but certain that each value of a small range shows up at least
            // once.
            for (int i = 0; i < 300; i++)
            {
                seen.Add(TDTelephoneConfigTable.GetValue(2));
                // InRange is inclusive at both ends, so this bounds each roll to 500 through 1000.
                Assert.InRange(TDTelephoneConfigTable.GetValue(3), 500, 1000);
            }
            // Set equality checks both sides: every value from 1 to 3 came up, and no other did.
            Assert.Equal(new HashSet<int> { 1, 2, 3 }, seen);
        }
    }
}

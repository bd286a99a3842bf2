/*
 * Drives a whole game through GameHost and checks the player's rules: the coin and diamond
 * counters, exp that stops at the level's span and raises OnLevelExpFull, the talent ratios, the
 * money speed-up countdown, the offline reward, and what a save brings back. Each test builds its
 * own host inside using and listens on EventSystem where an event matters. It changes state
 * through the data objects, then either runs game time or saves and restarts to see what persists.
 * After Restart the player and config are fetched again from their singletons rather than reused.
 */
using System;
using System.Collections.Generic;
using Ixberex;
using SydaTia.Game;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules the player's jobs rest on: the player's counters, the talent ratios and speed-up
    /// timing, the offline reward, and the save.
    /// </summary>
    public class PlayerRuleTests
    {
        [Fact]
        public void PlayerCountersStayInBoundsAndTheLevelSurvivesARestart()
        {
            using (GameHost game = new GameHost())
            {
                PlayerInfoData player = GameHost.player;
                List<int> fullAt = new List<int>();
                // Records the level passed with each OnLevelExpFull, so the test can tell the
                // event fires once, when exp reaches the span, and not on the first smaller gain.
                TSingleton<EventSystem>.S.Register(EventID.OnLevelExpFull, (key, param) => fullAt.Add((int)param[0]));

                BigInteger coins = player.GetCoinNum();
                player.AddCoinNum(new BigInteger(500));
                player.AddCoinNum(new BigInteger(-200));
                // Gains and losses add up: 500 then -200 leaves the start plus 300. The values are
                // compared as text, so the BigInteger digits must match.
                Assert.Equal((coins + new BigInteger(300)).ToString(), player.coinNumStr);
                player.AddDiamondNum(-1000);
                // Diamonds stop at zero instead of going negative when more is taken than is held.
                Assert.Equal(0, player.GetDiamondNum());

                // LevelConfig: level 5 needs 64 exp and level 6 needs 90, a span of 26.
                player.SetLevel(5);
                player.AddExp(20);
                Assert.Equal(20, player.GetExp());
                Assert.Empty(fullAt);
                player.AddExp(20);
                // The first 20 stays under the span; 20 + 20 = 40 is clipped to the span of 26,
                // and reaching it raises the event with level 5.
                Assert.Equal(26, player.GetExp());
                Assert.Equal(new[] { 5 }, fullAt);
                player.AddLevel(1);
                // Going up a level resets exp to 0, and the exp string follows it.
                Assert.Equal(0, player.GetExp());
                Assert.Equal("0", player.expStr);
                player.AddExp(5);

                // Save comes before Restart, or level 6 and the 5 exp checked below would not be
                // carried over.
                TSingleton<GameDataMgr>.S.Save();
                game.Restart();
                // Restart builds a fresh game, so the player is read from GameHost again.
                player = GameHost.player;
                Assert.Equal(6, player.level);
                Assert.Equal(5, player.GetExp());
                Assert.Equal(0, player.GetDiamondNum());

                // The last level gains no more exp; the last play time never goes back.
                player.SetLevel(240);
                player.AddExp(5);
                // Level 240 is the last, so the 5 exp already held stays at 5.
                Assert.Equal(5, player.GetExp());
                string stamp = player.lastPlayTime;
                // A stamp 100 less than the current one is ignored.
                player.SetLastPlayTime((long.Parse(stamp) - 100).ToString());
                Assert.Equal(stamp, player.lastPlayTime);
            }
        }

        [Fact]
        public void TalentRatiosAndSpeedUpTimingFollowTheConfig()
        {
            using (GameHost game = new GameHost())
            {
                GameConfig config = TSingleton<GameConfig>.S;
                List<int> left = new List<int>();
                int ends = 0;
                // OnRefreshSpeedUpTime reports the seconds left after each tick; OnMoneySpeedDown
                // counts how many times a boost ends.
                TSingleton<EventSystem>.S.Register(EventID.OnRefreshSpeedUpTime, (key, param) => left.Add((int)param[0]));
                TSingleton<EventSystem>.S.Register(EventID.OnMoneySpeedDown, (key, param) => ends++);

                // A second boost adds its time to what is left of the first.
                config.StartMoneySpeedUp(10);
                // After four ticks of a 10 s boost, 6 s remain.
                Assert.True(game.RunUntil(() => left.Count == 4, 10));
                Assert.Equal(new[] { 9, 8, 7, 6 }, left);
                config.StartMoneySpeedUp(10);
                left.Clear();
                Assert.True(game.RunUntil(() => ends == 1, 30));
                // The 6 s left plus 10 more gives 16, so the countdown goes on from 15 down to 0,
                // and both boosts end in a single end event.
                Assert.Equal(new[] { 15, 14, 13, 12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2, 1, 0 }, left);
                // Once the boost has ended, the time scale is back at 1.
                Assert.Equal(1f, GameConfig.s_TimeScale);

                // PassiveSkillConfig: talents 1 to 3 give 10 % a level, talent 5 gives 5 %; talent 1
                // adds to every ratio but the upgrade discount.
                TalentData talents = TSingleton<GameDataMgr>.S.GetTalentData();
                talents.GetTalentData(1).OnUpgrade();
                talents.GetTalentData(2).OnUpgrade();
                talents.GetTalentData(2).OnUpgrade();
                talents.GetTalentData(5).OnUpgrade();
                // Talent 1 at one level and talent 2 at two levels give 0.1 + 0.2 = 0.3 for exp.
                // The offline ratio shows talent 1 alone, and the discount shows only talent 5's
                // 0.05.
                Assert.Equal(0.3f, config.GetExpRatio(), 4);
                Assert.Equal(0.1f, config.GetOfflineRatio(), 4);
                Assert.Equal(0.05f, config.GetUpgradeDecreaseRatio(), 4);
                Assert.Equal(0.15f, config.GetStreetIncomeRatio(), 4);
                // Each block takes its own type's talent: street 1001 (base 4, +1 a level) 15 %,
                // wine 1003 (base 41) 10 % and 10 % from talent 7; times 2 for the workers' speed.
                talents.GetTalentData(7).OnUpgrade();
                // Street at level 41 has base 4 + 40 = 44; 15 % more is 50.6, and 50 doubled is
                // 100. Wine at level 1 has base 41; 20 % more is 49.2, and 49 doubled is 98. These
                // asserted values match the fraction being dropped before doubling.
                Assert.Equal("100", GameHost.blocks.GetBlockItemData(1001).GetIncome(41, 1).ToString());
                Assert.Equal("98", GameHost.blocks.GetBlockItemData(1003).GetIncome(1, 1).ToString());

                // Talent levels are part of the save, so the ratios come back after Restart.
                TSingleton<GameDataMgr>.S.Save();
                game.Restart();
                Assert.Equal(0.3f, TSingleton<GameConfig>.S.GetExpRatio(), 4);
                Assert.Equal(0.05f, TSingleton<GameConfig>.S.GetUpgradeDecreaseRatio(), 4);
            }
        }

        [Fact]
        public void OfflineRewardNeedsTwoMinutesPaysAQuarterAndIsCappedByLevel()
        {
            using (GameHost game = new GameHost())
            {
                // Income per second, read before any time away; each reward below is built from
                // it.
                BigInteger speed = GameHost.blocks.GetTotalCoinIncreaseSpeed();

                PlayerJobTests.AwayFor(game, 100);
                // 100 s is below the two-minute threshold, so no offline panel opens, though the
                // time away is still measured, with a few seconds' slack.
                Assert.Null(GameHost.Panel(UIID.OfflinePanel));
                Assert.InRange(TMonoSingleton<GameplayMgr>.S.offlineTime, 99, 105);

                PlayerJobTests.AwayFor(game, 1000);
                int away = TMonoSingleton<GameplayMgr>.S.offlineTime;
                Assert.InRange(away, 999, 1005);
                AbstractPanel panel = GameHost.Panel(UIID.OfflinePanel);
                // Money is a quarter of income over the time away, and exp is one point per 30 s,
                // so 1000 s gives 33.
                Assert.Equal(StringHelper.FormatBigMoney(speed * away / 4), GameHost.Get<Text>(panel, "m_MoneyText").text);
                Assert.Equal((away / 30).ToString(), GameHost.Get<Text>(panel, "m_ExpText").text);
                GameHost.Click(panel, "m_CloseBtn");
                // The panel is closed and the game runs on before the next time away.
                game.Run(2);

                // LevelConfig: level 10 counts at most 8280 s away; talent 3 at level 5 adds 50 %.
                GameHost.player.SetLevel(10);
                for (int i = 0; i < 5; i++)
                {
                    TSingleton<GameDataMgr>.S.GetTalentData().GetTalentData(3).OnUpgrade();
                }
                PlayerJobTests.AwayFor(game, 100000);
                panel = GameHost.Panel(UIID.OfflinePanel);
                // The 100000 s away is cut to level 10's 8280 s. A quarter of that income is paid,
                // then 50 % more from five levels of talent 3.
                BigInteger reward = speed * 8280 / 4 * 150 / 100;
                Assert.Equal(StringHelper.FormatBigMoney(reward), GameHost.Get<Text>(panel, "m_MoneyText").text);
            }
        }

        [Fact]
        public void AFreshSaveHasTheDefaultsAndAPlayedSaveIsRestored()
        {
            using (GameHost game = new GameHost())
            {
                GameData data = TSingleton<GameDataMgr>.S.GetGameData();
                // A new save starts with no coins, 20 diamonds, level 1, the new-player flag,
                // today as first start, 44 blocks with only 1001 unlocked, 30 entries in the
                // second block list, ten talents at level 0, mission 1 and no bosses killed.
                Assert.Equal("0", data.playerInfoData.GetCoinNum().ToString());
                Assert.Equal(20, data.playerInfoData.GetDiamondNum());
                Assert.Equal(1, data.playerInfoData.level);
                Assert.True(data.playerInfoData.isNewPlayer);
                Assert.Equal(DateTime.Now.ToLongDateString(), data.playerInfoData.fistStartTime);
                Assert.Equal(44, data.blockData.blockItemDatas.Count);
                Assert.Equal(new[] { 1001 }, data.blockData.blockItemDatas.FindAll(b => b.isUnlocked).ConvertAll(b => b.blockId));
                Assert.Equal(30, data.blockData.blockItemDatas4.Count);
                Assert.Equal(20, data.blockData.creatBlockCount);
                Assert.Equal(10, data.talentData.talentDataList.FindAll(t => t.level == 0).Count);
                Assert.Equal(1, data.missionData.curMissionId);
                Assert.Empty(data.bossData.killedBossIdList);

                // Five seconds of play give the daily play time something to restore; the range
                // allows a second of slack.
                game.Run(5);
                data.playerInfoData.AddCoinNum(new BigInteger(12345));
                data.playerInfoData.AddLevel(2);
                data.playerInfoData.AddExp(7);
                data.blockData.OnBlockUnlocked(data.blockData.GetBlockItemData(1002));
                data.blockData.GetBlockItemData(1001).OnBlockUpgraded(4);
                data.bossData.OnBossKilled(1);
                data.bossData.SetFightBossCD(2, 30);
                data.talentData.GetTalentData(3).OnUpgrade();
                data.missionData.OnMissionDone(1);
                string coins = data.playerInfoData.coinNumStr;
                int playedToday = data.playerInfoData.daily_Time;
                Assert.InRange(playedToday, 4, 5);
                // No explicit Save is made: the state checked after Restart is expected to be
                // written when the application loses focus.
                UnityEngine.EngineHost.SendApplicationFocus(false);

                game.Restart();
                data = TSingleton<GameDataMgr>.S.GetGameData();
                Assert.Equal(coins, data.playerInfoData.GetCoinNum().ToString());
                Assert.Equal(3, data.playerInfoData.level);
                Assert.Equal(7, data.playerInfoData.GetExp());
                Assert.True(data.blockData.GetBlockItemData(1002).isUnlocked);
                // Four upgrades from level 1 give 5, finishing mission 1 moves on to mission 2,
                // and the boss cooldown keeps its 30.
                Assert.Equal(5, data.blockData.GetBlockItemData(1001).upgradeLevel);
                Assert.True(data.bossData.IsBossKilled(1));
                Assert.Equal(30, data.bossData.GetCDTime(2));
                Assert.Equal(1, data.talentData.GetTalentData(3).level);
                Assert.Equal(2, data.missionData.curMissionId);
                Assert.Equal(DateTime.Now.ToLongDateString(), data.playerInfoData.fistStartTime);
                // Daily play time may only grow across the restart.
                Assert.True(data.playerInfoData.daily_Time >= playedToday);
            }
        }
    }
}

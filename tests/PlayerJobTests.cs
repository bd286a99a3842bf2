/*
 * Exercises the player's own features through GameHost: each test boots a fresh game on a
 * temporary save folder, drives it by clicks, key presses and stepped time, and reads panel fields
 * through reflection. AwayFor fakes time away by rewriting the saved last play time and
 * restarting, and Seconds turns countdown texts into whole seconds. Expected amounts are worked
 * out from the live income per second and the config values named in the comments, then compared
 * with the panel texts and with what the player data gains. Several tests restart on the same save
 * folder to show that a change survives in the save file.
 */
using System;
using System.IO;
using Ixberex;
using LitJson;
using SydaTia.Game;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The player's own jobs: level and treasure box, offline reward, speed up, settings, save and
    /// restore, and the debug keys.
    /// </summary>
    public class PlayerJobTests
    {
        /// <summary>
        /// Moves the saved last play time back by the given seconds and starts again, as if the
        /// player had been away that long.
        /// </summary>
        internal static void AwayFor(GameHost game, int seconds)
        {
            PlayerInfoData player = GameHost.player;
            // The stamp is a string of whole seconds, so a stamp of "5000" with 200 seconds away
            // is stored back as "4800".
            player.lastPlayTime = (long.Parse(GameExtensions.GetTimeStamp()) - seconds).ToString();
            // The edit is marked dirty and saved before the restart because Boot drops the
            // singletons and builds them again, so only what is in the save folder carries over.
            player.SetDataDirty();
            TSingleton<GameDataMgr>.S.Save();
            game.Restart();
        }

        internal static int Seconds(string countDown)
        {
            int sum = 0;
            foreach (string part in countDown.Split(':'))
            {
                // Each part shifts the sum by one base-60 place: "01:02:03" gives (1*60+2)*60+3 =
                // 3723, and "08:20" gives 500. A part that is not a number makes int.Parse throw.
                sum = sum * 60 + int.Parse(part);
            }
            return sum;
        }

        [Fact]
        public void ExpFillsTheBarAndTheTreasureBoxLevelsUpWithItsReward()
        {
            using (GameHost game = new GameHost())
            {
                AbstractPanel main = GameHost.Panel(UIID.MainGamePanel);
                Button treasure = GameHost.Get<Button>(main, "m_GetTreasureBtn");
                PlayerInfoData player = GameHost.player;

                // LevelConfig: level 1 needs 0 exp and level 2 needs 10, so the bar spans 10.
                player.AddExp(4);
                game.Run(1);
                // 4 exp of a 10 span fills 0.4 of the bar, compared to three decimal places.
                Assert.Equal(0.4f, GameHost.Get<Image>(main, "m_ProgressImage").fillAmount, 3);
                Assert.False(treasure.enabled);
                player.AddExp(100);
                // Exp stops at the next level's need, so adding 100 to 4 leaves 10, and a full bar
                // enables the treasure button.
                Assert.Equal(10, player.GetExp());
                Assert.True(treasure.enabled);

                // Level 2 is no fourth level: coins, the income per second times its LevelUpReward (61).
                BigInteger reward = GameHost.blocks.GetTotalCoinIncreaseSpeed() * 61;
                BigInteger coins = player.GetCoinNum();
                // The click raises the level, sets exp back to 0 and opens the level up and
                // treasure box panels.
                treasure.onClick.Invoke();
                Assert.Equal(2, player.level);
                Assert.Equal(0, player.GetExp());
                Assert.False(treasure.enabled);
                Assert.Equal("2", GameHost.Get<Text>(GameHost.Panel(UIID.LevelUpPanel), "m_LevelText").text);
                AbstractPanel box = GameHost.Panel(UIID.TreasureBoxPanel);
                Assert.Equal("+" + StringHelper.FormatBigMoney(reward), GameHost.Get<Text>(box, "m_MoneyCountText").text);
                GameHost.Click(box, "m_GetMoneyBtn");
                game.Run(2);
                Assert.Null(GameHost.Panel(UIID.TreasureBoxPanel));
                BigInteger gained = player.GetCoinNum() - coins;
                // Up to just under twice the reward is accepted, since coins keep coming in during
                // the two seconds of steps after the click.
                Assert.True(gained >= reward && gained < reward * 2, gained.ToString());

                // Level 4 is a big box: diamonds, 5 + 1 to 9 + 1, three times through the ad.
                player.SetLevel(3);
                // Starting at level 3 and filling the bar makes the next click reach level 4.
                player.AddExp(1000);
                treasure.onClick.Invoke();
                box = GameHost.Panel(UIID.TreasureBoxPanel);
                int diamonds = int.Parse(GameHost.Get<Text>(box, "m_MoneyText").text);
                // The shown count is the single reward before the ad multiplies it.
                Assert.InRange(diamonds, 6, 10);
                Assert.Equal("x3", GameHost.Get<Text>(box, "m_RateText").text);
                int before = player.GetDiamondNum();
                GameHost.Click(box, "m_AdUpgradeButton");
                game.Run(2);
                // Diamonds are compared exactly: the ad must add three times the shown count, so 8
                // shown gives 24.
                Assert.Equal(before + diamonds * 3, player.GetDiamondNum());

                // At the last level the bars stay full and the money texts still follow.
                player.SetLevel(240);
                player.AddCoinNum(1000);
                game.Run(1);
                // At level 240 the bar is full at exactly 1.
                Assert.Equal(1f, GameHost.Get<Image>(main, "m_ProgressImage").fillAmount);
                Assert.Equal(StringHelper.FormatBigMoney(player.GetCoinNum()), GameHost.Get<Text>(main, "m_MoneyText").text);
            }
        }

        [Fact]
        public void ComingBackAfterTwoMinutesPaysTheOfflineReward()
        {
            using (GameHost game = new GameHost())
            {
                // LevelConfig: level 1 counts at most 7200 s away; a quarter of the income is paid.
                BigInteger reward = GameHost.blocks.GetTotalCoinIncreaseSpeed() * 7200 / 4;

                // 10000 seconds away is more than the 7200 second cap, so the capped reward worked
                // out above applies.
                AwayFor(game, 10000);
                AbstractPanel panel = GameHost.Panel(UIID.OfflinePanel);
                Assert.Equal(StringHelper.FormatBigMoney(reward), GameHost.Get<Text>(panel, "m_MoneyText").text);
                // The exp text is one point per 30 seconds of the capped time: 7200 / 30 = 240.
                Assert.Equal((7200 / 30).ToString(), GameHost.Get<Text>(panel, "m_ExpText").text);
                BigInteger coins = GameHost.player.GetCoinNum();
                GameHost.Click(panel, "m_GetMoneyBtn");
                game.Run(2);
                Assert.Null(GameHost.Panel(UIID.OfflinePanel));
                BigInteger gained = GameHost.player.GetCoinNum() - coins;
                // Up to one and a half rewards are accepted, since income during the two seconds
                // after the click comes on top.
                Assert.True(gained >= reward && gained < reward * 3 / 2, gained.ToString());

                AwayFor(game, 10000);
                panel = GameHost.Panel(UIID.OfflinePanel);
                // The first character of the rate text is dropped before parsing, so "x4" reads as
                // 4.
                int rate = int.Parse(GameHost.Get<Text>(panel, "m_RateText").text.Substring(1));
                Assert.InRange(rate, 2, 6);
                coins = GameHost.player.GetCoinNum();
                GameHost.Click(panel, "m_AdRateBtn");
                game.Run(2);
                gained = GameHost.player.GetCoinNum() - coins;
                // The ad pays the reward times the shown rate: with rate 3 the gain must lie from
                // 3 rewards up to just under 3.5.
                Assert.True(gained >= reward * rate && gained < reward * rate + reward / 2, gained.ToString());

                // Pausing stamps the play time, so the time played since the last minute tick is
                // not counted as away on resume.
                long paused = long.Parse(GameExtensions.GetTimeStamp());
                // Without the pause stamp, this value would make the resume see 59 seconds away.
                GameHost.player.lastPlayTime = (paused - 59).ToString();
                EngineHost.SendApplicationPause(true);
                // The pause must have replaced the old value with a stamp no earlier than the one
                // taken just before.
                Assert.True(long.Parse(GameHost.player.lastPlayTime) >= paused);
                EngineHost.SendApplicationPause(false);
                Assert.Null(GameHost.Panel(UIID.OfflinePanel));

                // A player back at once in another time zone has not been away.
                GameHost.player.lastPlayTime = GameExtensions.GetTimeStamp();
                // Saved with the current stamp, so the restart reads a play time that is only
                // moments old.
                GameHost.player.SetDataDirty();
                TSingleton<GameDataMgr>.S.Save();
                // TZ is changed for the process and the cached zone data cleared, so the restart
                // runs under another local time; the finally block puts the old value back, even a
                // null one, and clears the cache again.
                string zone = Environment.GetEnvironmentVariable("TZ");
                Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
                TimeZoneInfo.ClearCachedData();
                try
                {
                    game.Restart();
                    // The offline panel must not show: the time away must not grow by the offset
                    // between the two zones.
                    Assert.Null(GameHost.Panel(UIID.OfflinePanel));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("TZ", zone);
                    TimeZoneInfo.ClearCachedData();
                }
            }
        }

        [Fact]
        public void TheSpeedUpAdDoublesTheSpeedForItsTime()
        {
            using (GameHost game = new GameHost())
            {
                AbstractPanel main = GameHost.Panel(UIID.MainGamePanel);
                BigInteger start = GameHost.player.GetCoinNum();
                // A minute of normal play gives the base income the boosted run is compared with.
                game.Run(60);
                BigInteger normal = GameHost.player.GetCoinNum() - start;
                GameHost.Click(main, "m_DoubleSpeedBtn");
                AbstractPanel panel = GameHost.Panel(UIID.SpeedUpPanel);
                GameHost.Click(panel, "m_AdGetBtn");
                // The ad sets the global time scale to 2 at once and shows the cash countdown.
                Assert.Equal(2f, GameConfig.s_TimeScale);
                Assert.True(GameHost.Get<GameObject>(main, "m_CashEnhanceCountDown").activeSelf);
                // TelephoneConfig row 3 gives the time: 500 to 1000 s.
                int total = Seconds(GameHost.Get<Text>(main, "m_CashEnhanceCountDownText").text);
                Assert.InRange(total, 500, 1000);
                // 10.05 seconds gives 101 steps of 0.1, so rounding in the float loop counter
                // cannot cut the run short of 10 seconds.
                game.Run(10.05f);
                Assert.Null(GameHost.Panel(UIID.SpeedUpPanel));
                Text count = GameHost.Get<Text>(main, "m_DoubleSpeedCountText");
                // The speed up count must show the same remaining time as the cash countdown,
                // total - 10.
                Assert.Equal(total - 10, Seconds(count.text));

                // A second ad adds its time to what is left; both countdowns run from the sum.
                GameHost.Click(main, "m_DoubleSpeedBtn");
                GameHost.Click(GameHost.Panel(UIID.SpeedUpPanel), "m_AdGetBtn");
                // Kept from before the second ad; the new total minus this must be one ad's time.
                int left = total - 10;
                total = Seconds(GameHost.Get<Text>(main, "m_CashEnhanceCountDownText").text);
                Assert.InRange(total - left, 500, 1000);
                game.Run(10.05f);
                Assert.Equal(total - 10, Seconds(count.text));
                Assert.Equal(total - 10, Seconds(GameHost.Get<Text>(main, "m_CashEnhanceCountDownText").text));

                // The workers move and play at the doubled speed until the time is over.
                SkeletonGraphic worker = GameHost.Get<SkeletonGraphic>(main.GetComponentInChildren<StreetFellow>(), "m_SkeletonGraphic");
                Assert.Equal(2f, worker.timeScale);
                BigInteger boostStart = GameHost.player.GetCoinNum();
                // The boost must still be on after total - 12 seconds, two seconds short of the
                // total - 10 still left.
                Assert.False(game.RunUntil(() => GameConfig.s_TimeScale == 1f, total - 12));
                // The faster workers earn more a second than in the minute before the boost.
                Assert.True((GameHost.player.GetCoinNum() - boostStart) * 60 > normal * (total - 12));
                // The boost must then end within the next 3 seconds, and the worker speed, the
                // count and the countdown go back to normal.
                Assert.True(game.RunUntil(() => GameConfig.s_TimeScale == 1f, 3));
                Assert.Equal(1f, worker.timeScale);
                Assert.False(count.gameObject.activeSelf);
                Assert.False(GameHost.Get<GameObject>(main, "m_CashEnhanceCountDown").activeSelf);
            }
        }

        [Fact]
        public void SettingsSwitchMusicAndSoundAndKeepTheChoice()
        {
            using (GameHost game = new GameHost())
            {
                GameHost.Click(GameHost.Panel(UIID.MainGamePanel), "m_SettingBtn");
                AbstractPanel panel = GameHost.Panel(UIID.SettingPanle);
                // Each button toggles, so one click each turns music and then sound off.
                GameHost.Click(panel, "m_MusicBtn");
                GameHost.Click(panel, "m_SoundBtn");
                Assert.True(GameHost.Get<Image>(panel, "m_MusicOffImage").enabled);
                Assert.False(GameHost.Get<Image>(panel, "m_SoundOnImage").enabled);
                // The music source's mute follows the music switch at once, with no step in
                // between.
                Assert.True(GameHost.Get<AudioSource>(AudioMgr.S, "m_MusicSource").mute);

                // After the restart both choices come back from the save, and the music source is
                // already muted at start.
                game.Restart();
                Assert.False(AudioMgr.S.isMusicEnable);
                Assert.False(AudioMgr.S.isSoundEnable);
                Assert.True(GameHost.Get<AudioSource>(AudioMgr.S, "m_MusicSource").mute);
                GameHost.Click(GameHost.Panel(UIID.MainGamePanel), "m_SettingBtn");
                panel = GameHost.Panel(UIID.SettingPanle);
                Assert.True(GameHost.Get<Image>(panel, "m_SoundOffImage").enabled);
                // A second click turns music back on and unmutes the source.
                GameHost.Click(panel, "m_MusicBtn");
                Assert.True(GameHost.Get<Image>(panel, "m_MusicOnImage").enabled);
                Assert.False(GameHost.Get<AudioSource>(AudioMgr.S, "m_MusicSource").mute);
                GameHost.Click(panel, "m_CloseBtn");
                game.Run(1);
                Assert.Null(GameHost.Panel(UIID.SettingPanle));
            }
        }

        [Fact]
        public void ProgressIsSavedEveryMinuteAndOnFocusLossAndRestored()
        {
            using (GameHost game = new GameHost())
            {
                // GameData.json in the save folder is the file the test reads the saved values
                // from.
                string path = Path.Combine(game.saveDir, "GameData.json");
                // 61 seconds passes the one-minute save, so the file must exist and hold a coin
                // count above 0.
                game.Run(61);
                JsonData saved = JsonMapper.ToObject(File.ReadAllText(path));
                BigInteger savedCoins = new BigInteger((string)saved["playerInfoData"]["coinNumStr"]);
                Assert.True(savedCoins > 0);

                game.Press(KeyCode.D);
                // Losing focus must write the file at once, with no steps run, so it reads 120
                // diamonds right away.
                EngineHost.SendApplicationFocus(false);
                saved = JsonMapper.ToObject(File.ReadAllText(path));
                Assert.Equal(120, (int)saved["playerInfoData"]["diamondCount"]);
                savedCoins = new BigInteger((string)saved["playerInfoData"]["coinNumStr"]);

                // This press comes after the focus-loss save and before Restart; the restart must
                // still show 120 diamonds and exactly the coins written at focus loss.
                game.Press(KeyCode.D);
                game.Restart();
                Assert.Equal(120, GameHost.player.GetDiamondNum());
                // The coin counts are compared as digit strings, so the restored value must match
                // digit for digit.
                Assert.Equal(savedCoins.ToString(), GameHost.player.GetCoinNum().ToString());
            }
        }

        [Fact]
        public void DebugKeysGiveCoinsExpDiamondsBlocksAndPanels()
        {
            using (GameHost game = new GameHost())
            {
                PlayerInfoData player = GameHost.player;
                BigInteger coins = player.GetCoinNum();
                game.Press(KeyCode.Alpha7);
                // Key 7 must add at least 27 nines of coins.
                Assert.True(player.GetCoinNum() - coins >= new BigInteger("999999999999999999999999999"));
                game.Press(KeyCode.Alpha8);
                Assert.Equal(10, player.GetExp());
                game.Press(KeyCode.D);
                Assert.Equal(120, player.GetDiamondNum());
                game.Press(KeyCode.Alpha5);
                Assert.NotNull(GameHost.Panel(UIID.TipPanel));
                game.Press(KeyCode.Alpha9);
                Assert.NotNull(GameHost.Panel(UIID.BossFightOverPanel));
                game.Press(KeyCode.Alpha1);
                game.Run(1);
                // Key 1 must unlock every block in the block data; each block is checked on its
                // own with its id as the failure message.
                Assert.All(GameHost.blocks.blockItemDatas, item => Assert.True(item.isUnlocked, item.blockId.ToString()));
                // The 44 tiles are kept: a second press adds none, and a restart builds them all.
                game.Press(KeyCode.Alpha1);
                Assert.Equal(44, GameHost.Panel(UIID.MainGamePanel).GetComponentsInChildren<FieldItemView>().Length);
                // The save is written before Restart so the unlocks reach the file, and the
                // restart must then build tile 1044 from it.
                TSingleton<GameDataMgr>.S.Save();
                game.Restart();
                Assert.NotNull(GameHost.Tile(1044));
            }
        }
    }
}

/*
 * Drives the tutorial guides end to end through GameHost. Each test boots a fresh game on its own
 * temporary save folder, feeds coins, levels or unlocks into the save data, steps the player loop
 * in 0.1 s steps, and clicks the buttons a player would. A guide counts as showing exactly while
 * the guide words panel exists, and its text is read through reflection. Completion is checked
 * through GuideMgr.IsGuideFinish. The first test restarts on the same save folder to show that a
 * finished guide stays finished.
 */
using System;
using System.Linq;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Job 17: the tutorial guides, reached the way a new player reaches them.
    /// </summary>
    public class GuideTests
    {
        /// <summary>
        /// Null whenever no guide text is up; the tests use it both as the showing check and,
        /// through RunUntil, as the wait condition.
        /// </summary>
        private static AbstractPanel Words
        {
            get { return GameHost.Panel(UIID.GuideWordsPanel); }
        }

        private static string WordsText
        {
            // Reads the private m_DisText field of the words panel; on a null panel the
            // owner.GetType() call inside Get throws, so read this only after a wait has seen the
            // panel.
            get { return GameHost.Get<Text>(Words, "m_DisText").text; }
        }

        [Fact]
        public void UpgradeGuidePointsAtTheUpgradeAndEndsForGood()
        {
            using (GameHost game = new GameHost())
            {
                // Ten steps run first, so the check that no guide is up comes before any coins are
                // added.
                game.Run(1);
                Assert.Null(Words);
                // Adding exactly block 1001's upgrade cost makes the upgrade affordable, and the
                // upgrade guide must then show within 8 seconds, that is 80 steps.
                GameHost.player.AddCoinNum(GameHost.blocks.GetBlockItemData(1001).GetUpgradeCost());
                Assert.True(game.RunUntil(() => Words != null, 8));
                Assert.Equal(TDLanguageTable.Get("Guide_Upgrade"), WordsText);
                AbstractPanel hand = TMonoSingleton<UIMgr>.S.FindPanel(EngineUI.GuideHandPanel);
                Button upgrade = GameHost.Get<Button>(GameHost.Tile(1001), "m_UpgradeBtn");
                // The guide hand must sit exactly on the tile's upgrade button; the two world
                // positions are compared as vectors.
                Assert.Equal(upgrade.transform.position, GameHost.Get<Transform>(hand, "m_Hand").position);

                GameHost.Click(GameHost.Tile(1001), "m_UpgradeBtn");
                game.Run(1);
                Assert.Null(Words);
                Assert.Null(TMonoSingleton<UIMgr>.S.FindPanel(EngineUI.GuideHandPanel));
                // In this test guide 1 is the upgrade guide; the upgrade click must close both the
                // words panel and the hand and mark the guide finished.
                Assert.True(TMonoSingleton<GuideMgr>.S.IsGuideFinish(1));

                // Restart quits and boots again on the same save folder, so the finished state
                // must come back from the save, and the same coin trigger must then show nothing
                // for two seconds.
                game.Restart();
                Assert.True(TMonoSingleton<GuideMgr>.S.IsGuideFinish(1));
                GameHost.player.AddCoinNum(GameHost.blocks.GetBlockItemData(1001).GetUpgradeCost());
                game.Run(2);
                Assert.Null(Words);
            }
        }

        [Fact]
        public void GuidesRunOneAtATimeOnTheirOwnTriggerAndOnlyOnce()
        {
            using (GameHost game = new GameHost())
            {
                game.Run(1);
                // Block 1001's upgrade and block 1002's unlock both become affordable: the upgrade
                // guide shows and the unlock guide waits for it.
                GameHost.player.AddCoinNum(100);
                Assert.True(game.RunUntil(() => Words != null, 8));
                Assert.Equal(TDLanguageTable.Get("Guide_Upgrade"), WordsText);

                GameHost.Click(GameHost.Tile(1001), "m_UpgradeBtn");
                // The unlock guide may only follow once the upgrade guide has ended, so up to 30
                // seconds are allowed for it.
                Assert.True(game.RunUntil(() => Words != null, 30));
                Assert.Equal(TDLanguageTable.Get("Guide_Unlock"), WordsText);

                GameHost.Click(GameHost.Tile(1002), "m_UnlockBtn");
                game.Run(1);
                Assert.Null(Words);
                // Guide 2 is the unlock guide here; the unlock click of block 1002 must close it
                // and mark it finished.
                Assert.True(TMonoSingleton<GuideMgr>.S.IsGuideFinish(2));

                // The super upgrade guide waits for block 1005's unlock, not any unlock.
                GameHost.player.AddCoinNum(TDBlockConfigTable.GetUnlockCoinCost(1003));
                game.Run(1);
                GameHost.Click(GameHost.Tile(1003), "m_UnlockBtn");
                game.Run(1);
                Assert.True(GameHost.blocks.GetBlockItemData(1003).isUnlocked);
                // Block 1003 is unlocked, yet no words show.
                Assert.Null(Words);

                // The bunny girl guide shows on her first call only.
                GameHost.UnlockBlocksTo(1004);
                FellowBunnyGirl girl = GameHost.Panel(UIID.MainGamePanel).GetComponentInChildren<FellowBunnyGirl>();
                // The girl's state comes from her private m_State field, and Wait is taken as the
                // moment her call is open.
                Func<bool> waiting = () => GameHost.Get<FellowBunnyGirl.State>(girl, "m_State") == FellowBunnyGirl.State.Wait;
                // Up to 61 seconds, that is 610 steps, are allowed for her first call to open.
                Assert.True(game.RunUntil(waiting, 61));
                Assert.Equal(TDLanguageTable.Get("Guide_BunnyGirl"), WordsText);
                // Block 1005 unlocked while her step is open: the super upgrade guide follows it.
                FieldItemView tile = GameHost.Tile(1005);
                GameHost.player.AddLevel(6);
                // The coins cover block 1005's unlock cost with 1000 to spare.
                GameHost.player.AddCoinNum(TDBlockConfigTable.GetUnlockCoinCost(1005) + 1000);
                // The button shows the price in place of the ad count on the next coin event.
                Assert.True(game.RunUntil(() => GameHost.Get<Text>(tile, "m_UnlockBtnText").text == "1.62K", 10));
                GameHost.Click(tile, "m_UnlockBtn");
                // The unlock applies at once on the click with no step in between, and her words
                // stay up because her guide step is still open.
                Assert.True(GameHost.blocks.GetBlockItemData(1005).isUnlocked);
                Assert.Equal(TDLanguageTable.Get("Guide_BunnyGirl"), WordsText);
                GameHost.Click(girl, "m_ClickBtn");
                // Her words give way to the super upgrade guide only after her button is clicked,
                // so the guide that follows waits on the open step.
                Assert.Equal(TDLanguageTable.Get("Guide_SuperUpgrade"), WordsText);
                // The call is answered on the telephone panel before the tile's upgrade button is
                // pressed.
                GameHost.Click(GameHost.Panel(UIID.TelephonePanel), "m_AnswerBtn");
                GameHost.Click(tile, "m_UpgradeBtn");
                AbstractPanel superUpgrade = GameHost.Panel(UIID.PopSuperUpgradePanel);
                // The ad upgrade button is waited on for up to one second, 10 steps, before it is
                // clicked.
                Assert.True(game.RunUntil(() => GameHost.Get<Button>(superUpgrade, "m_AdUpgradeBtn").interactable, 1));
                GameHost.Click(superUpgrade, "m_AdUpgradeBtn");
                Assert.True(game.RunUntil(() => Words == null, 2));
                // Guide 6 is the super upgrade guide here; the last two waits let her leave and
                // then call again, and on that second call no words may show.
                Assert.True(TMonoSingleton<GuideMgr>.S.IsGuideFinish(6));
                Assert.True(game.RunUntil(() => !waiting(), 10));
                Assert.True(game.RunUntil(waiting, 61));
                Assert.Null(Words);
            }
        }
    }
}

using Ixberex;
using OutsideServices;
using SydaTia.Game;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using BlockItemData = SydaTia.Game.BlockData.BlockItemData;

namespace Tests
{
    /// <summary>
    /// The block jobs (JOBS.md 2 to 6 and 19), played on the main panel's block tiles.
    /// Expected values come from Config/BlockConfig.txt and the formulas of BlockItemData, with
    /// the speed scale 0.5 of GameConfig and no talents: income = (IncomeBase + IncomeIncreaseNum *
    /// (level - 1)) * star ratio * 10 / 5.
    /// </summary>
    public class BlockJobTests
    {
        [Fact]
        public void UnlockedBlocksEarnCoinsAndTheMoneyTextsFollow()
        {
            using (GameHost game = new GameHost())
            {
                AbstractPanel main = GameHost.Panel(UIID.MainGamePanel);
                BigInteger before = GameHost.player.GetCoinNum();
                game.Run(10);

                // Only block 1001 is open; each payout of its worker is its income, 4 * 10 / 5 = 8.
                long earned = long.Parse((GameHost.player.GetCoinNum() - before).ToString());
                Assert.True(earned > 0);
                Assert.Equal(0, earned % 8);
                Assert.True(game.RunUntil(() => Text(main, "m_MoneyText") == StringHelper.FormatBigMoney(GameHost.player.GetCoinNum()), 2));
                // 8 * 1 worker / 2 s interval * 5 / 10.
                Assert.Equal("2/s", Text(main, "m_MoneyPerSecText"));

                // With the harbour (1002) open too: 2/s + 32 * 1 porter / 3 s * 5 / 10 = 7/s, and a
                // minute earns about 420; the workers' speeds vary by a sixth, payouts come by 8 and 32.
                RestartWithBlocksOpen(game, 1002);
                main = GameHost.Panel(UIID.MainGamePanel);
                Assert.True(game.RunUntil(() => Text(main, "m_MoneyPerSecText") == "7/s", 2));
                before = GameHost.player.GetCoinNum();
                game.Run(60);
                Assert.InRange(long.Parse((GameHost.player.GetCoinNum() - before).ToString()), 420 - 110, 420 + 110);

                // Tobacco (1004) at level 30: four workers, each paid (141 + 28 * 29) * 10 / 5 = 1906
                // every 4 s, give or take half a second, so each is paid at least 12 times a minute.
                GameHost.blocks.GetBlockItemData(1004).isUnlocked = true;
                GameHost.blocks.GetBlockItemData(1004).upgradeLevel = 30;
                RestartWithBlocksOpen(game, 1002);
                before = GameHost.player.GetCoinNum();
                game.Run(60);
                Assert.True(GameHost.player.GetCoinNum() - before >= 4 * 12 * 1906);
            }
        }

        [Fact]
        public void UnlockButtonBuysTheNextBlockAndBelowItsLevelAdsUnlockIt()
        {
            using (GameHost game = new GameHost())
            {
                FieldItemView tile = GameHost.Tile(1002);
                Assert.True(GameHost.Get<Transform>(tile, "m_LockedObj").gameObject.activeSelf);
                // Only the next block in line shows its unlock button.
                Assert.True(UnlockButtonShown(tile));
                Assert.False(UnlockButtonShown(GameHost.Tile(1003)));
                GiveCoins(game, tile, 60);
                BigInteger coins = GameHost.player.GetCoinNum();
                long exp = GameHost.player.GetExp();
                GameHost.Click(tile, "m_UnlockBtn");

                Assert.True(GameHost.blocks.GetBlockItemData(1002).isUnlocked);
                Assert.Equal(coins - 60, GameHost.player.GetCoinNum());
                Assert.False(GameHost.Get<Transform>(tile, "m_LockedObj").gameObject.activeSelf);
                Assert.False(UnlockButtonShown(tile));
                Assert.True(UnlockButtonShown(GameHost.Tile(1003)));
                // The exp of the first star (IncreaseExp 10) and TipPanel come when the effects end.
                Assert.Equal(exp, GameHost.player.GetExp());
                Assert.True(game.RunUntil(() => GameHost.Panel(UIID.TipPanel) != null, 1));
                Assert.True(game.RunUntil(() => GameHost.player.GetExp() == exp + 10, 2));

                // Block 1004 asks for level 5; at level 1 each tap of its button is a watched ad,
                // and the fourth (5 - 1) unlocks it without coins.
                RestartWithBlocksOpen(game, 1003);
                tile = GameHost.Tile(1004);
                Assert.True(GameHost.Get<Transform>(tile, "m_LockedObj").gameObject.activeSelf);
                Assert.Equal("0/4", Text(tile, "m_UnlockBtnText"));
                for (int i = 1; i <= 4; i++)
                {
                    GameHost.Click(tile, "m_UnlockBtn");
                }
                Assert.Equal(4, GameHost.blocks.GetBlockItemData(1004).watchedAdCount);
                Assert.False(GameHost.blocks.GetBlockItemData(1004).isUnlocked);
                coins = GameHost.player.GetCoinNum();
                GameHost.Click(tile, "m_UnlockBtn");
                Assert.True(GameHost.blocks.GetBlockItemData(1004).isUnlocked);
                Assert.Equal(coins, GameHost.player.GetCoinNum());
            }
        }

        [Fact]
        public void UpgradeButtonChargesTheCostAndRaisesLevelIncomeAndExp()
        {
            using (GameHost game = new GameHost())
            {
                FieldItemView tile = GameHost.Tile(1001);
                BlockItemData data = GameHost.blocks.GetBlockItemData(1001);
                GameHost.player.AddCoinNum(100);
                BigInteger coins = GameHost.player.GetCoinNum();
                long exp = GameHost.player.GetExp();
                Assert.Equal("8", data.GetIncome().ToString());
                GameHost.Click(tile, "m_UpgradeBtn");

                // Cost at level 1: UpgradeBaseCost 10 * 1.07^0; income at level 2: (4 + 1) * 2 = 10.
                Assert.Equal(2, data.upgradeLevel);
                Assert.Equal(coins - 10, GameHost.player.GetCoinNum());
                Assert.Equal("10", data.GetIncome().ToString());
                // BaseExp of star 1 is 1, granted when the exp trail ends.
                Assert.True(game.RunUntil(() => GameHost.player.GetExp() == exp + 1, 2));
                Assert.Equal("LV 2", Text(tile, "m_LevelText"));
            }
        }

        [Fact]
        public void InTheAlwaysShowVariantUpgradesGoThroughPopUpgradePanel()
        {
            using (GameHost game = new GameHost())
            {
                TDRemoteConfigTable.Parse(System.Text.Encoding.UTF8.GetBytes("Key\tValue\nupgrade_panel_always_show\t1\nsuper_upgrade_btn_show\t1\n"));
                FieldItemView tile = GameHost.Tile(1001);
                BlockItemData data = GameHost.blocks.GetBlockItemData(1001);
                GameHost.Click(tile, "m_UpgradeBtn");
                AbstractPanel panel = GameHost.Panel(UIID.PopUpgradePanel);
                Assert.NotNull(panel);
                game.Run(1);

                // Without the coins the panel's button stays off and a tap changes nothing.
                Button upgrade = GameHost.Get<Button>(panel, "m_UpgradeBtn");
                Assert.False(upgrade.interactable);
                upgrade.onClick.Invoke();
                Assert.Equal(1, data.upgradeLevel);

                // The panel hears of the coins with the next coin event (at most one each half second).
                GameHost.player.AddCoinNum(15);
                Assert.True(game.RunUntil(() => upgrade.interactable, 6));
                BigInteger coins = GameHost.player.GetCoinNum();
                upgrade.onClick.Invoke();
                Assert.Equal(2, data.upgradeLevel);
                Assert.Equal(coins - 10, GameHost.player.GetCoinNum());
                Assert.Equal("10", data.GetIncome().ToString());

                // The panel's ad upgrade gives three levels, three times; with one use left, an ad
                // that loads late lights the button again.
                Button ad = GameHost.Get<Button>(panel, "m_AdUpgradeBtn");
                ad.onClick.Invoke();
                ad.onClick.Invoke();
                Assert.Equal(8, data.upgradeLevel);
                Assert.Equal("1/3", Text(panel, "m_AdCounText"));
                AdNetwork.loaded = false;
                try
                {
                    game.Run(0.2f);
                    Assert.False(ad.interactable);
                }
                finally
                {
                    AdNetwork.loaded = true;
                }
                game.Run(0.2f);
                Assert.True(ad.interactable);
            }
        }

        [Fact]
        public void SuperUpgradePanelGivesAPaidLevelOrThreeFreeLevelsForAnAd()
        {
            using (GameHost game = new GameHost())
            {
                // The super upgrade comes with block 1005; its first time is already due.
                RestartWithBlocksOpen(game, 1005);
                FieldItemView tile = GameHost.Tile(1001);
                BlockItemData data = GameHost.blocks.GetBlockItemData(1001);
                GameHost.player.AddCoinNum(1000);
                GameHost.Click(tile, "m_UpgradeBtn");
                AbstractPanel panel = GameHost.Panel(UIID.PopSuperUpgradePanel);
                Assert.NotNull(panel);
                Assert.Equal(1, data.upgradeLevel);
                Assert.Equal("+3", Text(panel, "m_LvAddText"));

                Button adButton = GameHost.Get<Button>(panel, "m_AdUpgradeBtn");
                Assert.True(game.RunUntil(() => adButton.interactable, 1));
                BigInteger coins = GameHost.player.GetCoinNum();
                GameHost.Click(panel, "m_UpgradeBtn");
                Assert.Equal(2, data.upgradeLevel);
                Assert.Equal(coins - 10, GameHost.player.GetCoinNum());
                Assert.Equal("Lv2", Text(panel, "m_CurLvText"));
                Assert.Equal(StringHelper.FormatBigMoney(data.GetIncome()), Text(panel, "m_CurCargoValueText"));

                coins = GameHost.player.GetCoinNum();
                GameHost.Click(panel, "m_AdUpgradeBtn");
                Assert.Equal(5, data.upgradeLevel);
                Assert.Equal(coins, GameHost.player.GetCoinNum());
                Assert.True(game.RunUntil(() => GameHost.Panel(UIID.PopSuperUpgradePanel) == null, 1));

                // The next one waits FREE_UPGRADE_TIME_COUNTER seconds; meanwhile the tile upgrades at once.
                Assert.False(GameHost.blocks.CheckNextSupReady());
                GameHost.Click(tile, "m_UpgradeBtn");
                Assert.Null(GameHost.Panel(UIID.PopSuperUpgradePanel));
                Assert.Equal(6, data.upgradeLevel);
            }
        }

        [Fact]
        public void BlockAtTheLevelCapResetsToTheNextStarThroughPopResetPanel()
        {
            using (GameHost game = new GameHost())
            {
                // A saved game whose block 1001 is at the level cap.
                GameHost.blocks.GetBlockItemData(1001).upgradeLevel = Define.BLOCK_UPGRADE_LEVEL_MAX;
                RestartWithBlocksOpen(game, 1001);
                BlockItemData data = GameHost.blocks.GetBlockItemData(1001);
                FieldItemView tile = GameHost.Tile(1001);
                GameHost.Click(tile, "m_UpgradeBtn");
                AbstractPanel panel = GameHost.Panel(UIID.PopResetPanel);
                Assert.NotNull(panel);
                Assert.Equal(Define.BLOCK_UPGRADE_LEVEL_MAX, data.upgradeLevel);
                // Star 1 to 2 triples the income.
                Assert.Equal("100%", Text(panel, "m_OldIncomeText"));
                Assert.Equal("300%", Text(panel, "m_NewIncomeText"));

                Assert.True(game.RunUntil(() => GameHost.Get<Button>(panel, "m_ResetBtn").interactable, 1));
                GameHost.Click(panel, "m_ResetBtn");
                Assert.True(game.RunUntil(() => GameHost.Panel(UIID.PopResetPanel) == null, 1));
                Assert.Equal(2, data.starLevel);
                Assert.Equal(1, data.upgradeLevel);
                // (4 + 1 * 0) * 3 * 10 / 5 = 24.
                Assert.Equal("24", data.GetIncome().ToString());
            }
        }

        [Fact]
        public void TappingABlockPictureSpeedsItsWorkersForAMoment()
        {
            using (GameHost game = new GameHost())
            {
                BlockContent content = GameHost.Get<BlockContent>(GameHost.Tile(1001), "m_Block");
                SkeletonGraphic worker = content.GetComponentInChildren<SkeletonGraphic>();
                Assert.Equal("Man_01", worker.Skeleton.Skin.name);
                Assert.Equal(1f, worker.timeScale);
                GameHost.Get<Image>(content, "m_BgImage").GetComponent<Button>().onClick.Invoke();
                game.Run(0.2f);
                Assert.True(content.isIncreasingSpeed);
                Assert.Equal(2.5f, worker.timeScale);
                Assert.True(game.RunUntil(() => !content.isIncreasingSpeed, 1));
                Assert.Equal(1f, worker.timeScale);
            }
        }

        #region helpers

        /// <summary>
        /// Whether a player can see, and so tap, the tile's unlock button.
        /// </summary>
        internal static bool UnlockButtonShown(FieldItemView tile)
        {
            return GameHost.Get<Button>(tile, "m_UnlockBtn").gameObject.activeInHierarchy;
        }

        internal static string Text(object owner, string field)
        {
            return GameHost.Get<Text>(owner, field).text;
        }

        /// <summary>
        /// Gives the coins and waits until the tile's unlock button lights up (the tiles redraw on
        /// the coin event, which is sent at most every half second).
        /// </summary>
        internal static void GiveCoins(GameHost game, FieldItemView tile, int coins)
        {
            GameHost.player.AddCoinNum(coins);
            Image button = GameHost.Get<Button>(tile, "m_UnlockBtn").GetComponent<Image>();
            Assert.True(game.RunUntil(() => button.color == Color.white, 10));
        }

        /// <summary>
        /// Saves the game with blocks 1002 to lastId unlocked (none for 1001) and starts it again.
        /// </summary>
        internal static void RestartWithBlocksOpen(GameHost game, int lastId)
        {
            GameHost.UnlockBlocksTo(lastId);
            GameHost.blocks.SetDataDirty();
            TSingleton<GameDataMgr>.S.Save();
            game.Restart();
        }

        #endregion
    }
}

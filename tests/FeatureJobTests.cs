/*
 * xUnit tests that play talents, missions, shop, boss fight, telephone and map through a GameHost,
 * the way a player would. Each test opens a host in a using block, taps buttons by their field
 * name with GameHost.Click, lets game time pass with Run or RunUntil, and asserts on player totals
 * and panel texts. A panel is fetched with GameHost.Panel only after the click that opens it.
 * ConsoleOutput and Approved change process-wide state (Console.Out and
 * StoreBilling.approvePurchases) and restore it in finally blocks, so tests that run later see the
 * defaults.
 */
using System;
using System.IO;
using HedgehogTeam.EasyTouch;
using Ixberex;
using OutsideServices;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs 10, 11, 12, 14, 15 and 16: talents, missions, shop, boss fight, telephone and map, each
    /// reached from the main panel the way a player reaches it.
    /// </summary>
    public class FeatureJobTests
    {
        /// <summary>
        /// Reads through GameHost.Panel on every access instead of keeping a reference, so it
        /// returns whatever main panel the host holds at that moment.
        /// </summary>
        private static AbstractPanel Main
        {
            get { return GameHost.Panel(UIID.MainGamePanel); }
        }

        /// <summary>
        /// Returns the first T among the panel's children, in GetComponentsInChildren order, that
        /// match accepts, or null if none does. Tests use it to pick a card by its private id field
        /// rather than by its position in the list.
        /// </summary>
        private static T Child<T>(Component panel, Func<T, bool> match) where T : Component
        {
            foreach (T item in panel.GetComponentsInChildren<T>())
            {
                if (match(item))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// What the game writes to the console while action runs.
        /// </summary>
        internal static string ConsoleOutput(Action action)
        {
            // The previous writer is kept so the finally can put it back even when action throws.
            // Otherwise Console output from later tests would keep going into this StringWriter.
            TextWriter old = System.Console.Out;
            StringWriter writer = new StringWriter();
            System.Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                System.Console.SetOut(old);
            }
            // Runs only when action returned normally. If it threw, the exception propagates once
            // Console.Out has been restored, and no text is returned.
            return writer.ToString();
        }

        /// <summary>
        /// Runs action with the store answering paid, as only a test may have it.
        /// </summary>
        private static void Approved(Action action)
        {
            // The flag is set through the type name, so it is shared by every test in the process.
            // The finally resets it to false so that no later purchase is answered as paid.
            StoreBilling.approvePurchases = true;
            try
            {
                action();
            }
            finally
            {
                StoreBilling.approvePurchases = false;
            }
        }

        [Fact]
        public void TalentLevelIsBoughtWithDiamondsAndWithRealMoneyOnceTheStoreHasItPaid()
        {
            using (GameHost game = new GameHost())
            {
                // Adds 30 diamonds so the talent that costs 10 can be bought whatever the starting
                // balance is.
                GameHost.player.AddDiamondNum(30);
                int diamonds = GameHost.player.GetDiamondNum();
                GameHost.Click(Main, "m_TalentBtn");
                AbstractPanel panel = GameHost.Panel(UIID.TalentPanel);
                game.Run(0.5f);
                Assert.Equal(10, panel.GetComponentsInChildren<TalentItem>().Length);
                Assert.Equal(diamonds.ToString(), GameHost.Get<Text>(panel, "m_DiamondText").text);

                // Talent 2 is the experience talent. Its first level costs 10 diamonds, checked
                // through the card's m_MoneyText.
                TalentItem exp = Child<TalentItem>(panel, t => GameHost.Get<int>(t, "m_TalentId") == 2);
                Assert.Equal("10", GameHost.Get<Text>(exp, "m_MoneyText").text);
                GameHost.Click(exp, "m_BuyBtn");
                Assert.Equal(diamonds - 10, GameHost.player.GetDiamondNum());
                Assert.Equal(1, TSingleton<GameDataMgr>.S.GetTalentData().GetTalentData(2).level);
                // One level of talent 2 sets the exp ratio to 0.1, compared to 4 decimal places.
                Assert.Equal(0.1f, TSingleton<GameConfig>.S.GetExpRatio(), 4);
                // The card moves on to the next level to buy: the data level is 1, yet the card
                // shows "2", "+20%" and a price of 20.
                Assert.Equal("2", GameHost.Get<Text>(exp, "m_LevelNumText").text);
                Assert.Equal("Experience +20%", GameHost.Get<Text>(exp, "m_DescriptionText").text);
                Assert.Equal("20", GameHost.Get<Text>(exp, "m_MoneyText").text);
                Assert.Equal((diamonds - 10).ToString(), GameHost.Get<Text>(panel, "m_DiamondText").text);

                TalentItem allIncome = Child<TalentItem>(panel, t => GameHost.Get<int>(t, "m_TalentId") == 1);
                Assert.Equal("$4.99", GameHost.Get<Text>(allIncome, "m_MoneyText").text);
                // Talent 1 is sold for real money. Without approval the click only logs that
                // product p7 was not paid, and level, diamonds and exp ratio all stay unchanged.
                string log = ConsoleOutput(() => GameHost.Click(allIncome, "m_BuyBtn"));
                Assert.Contains("Purchase p7 not paid", log);
                Assert.Equal(0, TSingleton<GameDataMgr>.S.GetTalentData().GetTalentData(1).level);
                Assert.Equal(diamonds - 10, GameHost.player.GetDiamondNum());
                Assert.Equal(0.1f, TSingleton<GameConfig>.S.GetExpRatio(), 4);

                // Paid, the store's delivery raises talent 1: its card and every income ratio follow.
                Approved(() => GameHost.Click(allIncome, "m_BuyBtn"));
                Assert.Equal(1, TSingleton<GameDataMgr>.S.GetTalentData().GetTalentData(1).level);
                Assert.Equal("2", GameHost.Get<Text>(allIncome, "m_LevelNumText").text);
                Assert.Equal(0.1f, TSingleton<GameConfig>.S.GetCasinoIncomeRatio(), 4);
                // Diamonds stay at their earlier value because this level was paid in money, not
                // diamonds.
                Assert.Equal(diamonds - 10, GameHost.player.GetDiamondNum());
            }
        }

        [Fact]
        public void MissionShowsProgressAndConfirmPaysAndMovesOn()
        {
            using (GameHost game = new GameHost())
            {
                GameHost.Click(Main, "m_TaskBtn");
                AbstractPanel panel = GameHost.Panel(UIID.TaskPanel);
                // With only the starting block open, the first mission reads 25.0% and its confirm
                // button is off.
                Assert.Equal("Expand", GameHost.Get<Text>(panel, "m_TitleText").text);
                Assert.Equal("Unlock Cigar Factory", GameHost.Get<Text>(panel, "m_TaskDescribeText").text);
                Assert.Equal("5", GameHost.Get<Text>(panel, "m_RewardText").text);
                Assert.Equal("25.0%", GameHost.Get<Text>(panel, "m_ProgressText").text);
                Assert.False(GameHost.Get<Button>(panel, "m_ConfirmBtn").interactable);
                GameHost.Click(panel, "m_CloseBtn");
                Assert.True(game.RunUntil(() => GameHost.Panel(UIID.TaskPanel) == null, 2));

                // Opening blocks up to 1004 brings the same mission to 100.0%, so the reopened
                // panel lights its confirm button.
                GameHost.UnlockBlocksTo(1004);
                int diamonds = GameHost.player.GetDiamondNum();
                GameHost.Click(Main, "m_TaskBtn");
                panel = GameHost.Panel(UIID.TaskPanel);
                Assert.Equal("100.0%", GameHost.Get<Text>(panel, "m_ProgressText").text);
                Assert.True(GameHost.Get<Button>(panel, "m_ConfirmBtn").interactable);
                GameHost.Click(panel, "m_ConfirmBtn");
                Assert.Equal(2, TSingleton<GameDataMgr>.S.GetMissionData().curMissionId);
                // The 5 reward diamonds do not come with the click. RunUntil allows up to 3 s for
                // them to arrive.
                Assert.True(game.RunUntil(() => GameHost.player.GetDiamondNum() == diamonds + 5, 3));
                // A further 0.2 s lets the panel redraw for mission 2, including its diamond text.
                game.Run(0.2f);
                Assert.Equal("Collect Cash", GameHost.Get<Text>(panel, "m_TitleText").text);
                Assert.Equal("0.0%", GameHost.Get<Text>(panel, "m_ProgressText").text);
                Assert.Equal((diamonds + 5).ToString(), GameHost.Get<Text>(panel, "m_DiamondText").text);
            }
        }

        [Fact]
        public void ShopListsTheStoreItemsAndGrantsAPackOnlyWhenPaid()
        {
            using (GameHost game = new GameHost())
            {
                int diamonds = GameHost.player.GetDiamondNum();
                GameHost.Click(Main, "m_ShopBtn");
                AbstractPanel panel = GameHost.Panel(UIID.ShopPanel);
                game.Run(0.5f);
                // Half a second after opening, the shop lists 6 items. The pack is picked by
                // m_ItemId 2: $2.99 for 200 diamonds.
                Assert.Equal(6, panel.GetComponentsInChildren<ShopItem>().Length);
                Assert.Equal(diamonds.ToString(), GameHost.Get<Text>(panel, "m_DiamondNumText").text);
                ShopItem pack = Child<ShopItem>(panel, s => GameHost.Get<int>(s, "m_ItemId") == 2);
                Assert.Equal("$2.99", GameHost.Get<Text>(pack, "m_MoneyText").text);
                Assert.Equal("200", GameHost.Get<Text>(pack, "m_DiamondNumText").text);

                // game.Run is inside the capture so that messages written after the click are
                // caught as well. Neither the balance nor the panel's diamond text moves.
                string log = ConsoleOutput(() =>
                {
                    GameHost.Click(pack, "m_BuyBtn");
                    game.Run(1);
                });
                Assert.Contains("Purchase p2 not paid", log);
                Assert.Equal(diamonds, GameHost.player.GetDiamondNum());
                Assert.Equal(diamonds.ToString(), GameHost.Get<Text>(panel, "m_DiamondNumText").text);

                // Paid, the pack's ItemNum diamonds come in.
                Approved(() => GameHost.Click(pack, "m_BuyBtn"));
                game.Run(1);
                // The paid pack adds its 200 diamonds within one second, and the panel text
                // follows.
                Assert.Equal(diamonds + 200, GameHost.player.GetDiamondNum());
                Assert.Equal((diamonds + 200).ToString(), GameHost.Get<Text>(panel, "m_DiamondNumText").text);
            }
        }

        /// <summary>
        /// Each tap raises one touch start and then steps the engine by GameHost.STEP, so
        /// successive taps land in separate steps.
        /// </summary>
        private static void Tap(int times)
        {
            for (int i = 0; i < times; i++)
            {
                EasyTouch.RaiseTouchStart(new Gesture());
                EngineHost.Step(GameHost.STEP);
            }
        }

        [Fact]
        public void BossIsFoughtFromItsTileLostRetriedAndBeatenSoTheGuardedBlockOpens()
        {
            using (GameHost game = new GameHost())
            {
                // Opening blocks up to 1005 puts boss 1, which guards block 1006, on the list.
                GameHost.UnlockBlocksTo(1005);
                FieldScrollView list = GameHost.Get<FieldScrollView>(Main, "m_ListView");
                GameObject bossTile = GameHost.Get<GameObject>(list, "m_BossItem");
                // The boss tile sits directly after block1005 in the list content.
                Assert.Equal(GameHost.Get<Transform>(list, "m_ContentRoot").Find("block1005").GetSiblingIndex() + 1,
                    bossTile.transform.GetSiblingIndex());
                FieldItemView guarded = GameHost.Tile(1006);
                // While the boss lives, the guarded tile shows neither its lock object nor its
                // unlock button.
                Assert.False(GameHost.Get<Transform>(guarded, "m_LockedObj").gameObject.activeSelf);
                Assert.False(BlockJobTests.UnlockButtonShown(guarded));

                bossTile.GetComponent<Button>().onClick.Invoke();
                AbstractPanel fight = GameHost.Panel(UIID.BossFightPanel);
                Assert.NotNull(fight);
                Tap(4);
                // Four taps take 100 HP down to 60, so each tap does 10 damage.
                Assert.Equal("60/100", GameHost.Get<Text>(fight, "m_BossHPValue").text);

                // Boss 1 gives 20 s; 4 taps of 10 leave it standing.
                Assert.True(game.RunUntil(() => GameHost.Panel(UIID.BossFightOverPanel) != null, 21));
                AbstractPanel over = GameHost.Panel(UIID.BossFightOverPanel);
                Assert.True(GameHost.Get<GameObject>(over, "m_LoseObj").activeSelf);
                Assert.False(TSingleton<GameDataMgr>.S.GetBossData().IsBossKilled(1));
                // A tap after the loss leaves the HP at 60, so taps count only while the fight
                // runs.
                Tap(1);
                Assert.Equal("60/100", GameHost.Get<Text>(fight, "m_BossHPValue").text);
                GameHost.Click(over, "m_RetryBtn");
                Assert.True(game.RunUntil(() => GameHost.Panel(UIID.BossFightOverPanel) == null, 1));
                // Retry keeps the same fight panel instance and the boss's 60 HP.
                Assert.Same(fight, GameHost.Panel(UIID.BossFightPanel));

                // Five more taps bring the HP to 10, and the fight is still on.
                Tap(5);
                Assert.Null(GameHost.Panel(UIID.BossFightOverPanel));
                BigInteger coins = GameHost.player.GetCoinNum();
                // Raised without an engine step, this tap still pays the 500 coins at once. The
                // kill and its payout therefore happen inside the touch event.
                EasyTouch.RaiseTouchStart(new Gesture());
                // Both sides are compared as strings.
                Assert.Equal((coins + 500).ToString(), GameHost.player.GetCoinNum().ToString());
                over = GameHost.Panel(UIID.BossFightOverPanel);
                Assert.True(GameHost.Get<GameObject>(over, "m_WinObj").activeSelf);
                Assert.True(TSingleton<GameDataMgr>.S.GetBossData().IsBossKilled(1));
                Assert.Equal("+500", GameHost.Get<Text>(over, "m_CoinText").text);
                Assert.Equal("+20", GameHost.Get<Text>(over, "m_ExpText").text);
                // Once the boss is beaten, the guarded block 1006 shows its lock object and unlock
                // button like any other next block in line.
                Assert.True(GameHost.Get<Transform>(guarded, "m_LockedObj").gameObject.activeSelf);
                Assert.True(BlockJobTests.UnlockButtonShown(guarded));
                // The next living boss (2, on block 1011) gets the tile.
                Assert.Equal(2, GameHost.Get<int>(list, "m_BossId"));

                GameHost.Click(over, "m_CloseBtn");
                Assert.True(game.RunUntil(() => GameHost.Panel(UIID.BossFightPanel) == null, 1));
            }
        }

        [Fact]
        public void BunnyGirlCallsAfterBlock1004AndAnsweringPaysAndCountsTheMission()
        {
            using (GameHost game = new GameHost())
            {
                // Mission 3 is marked done before the call, so the mission asserted at 100% later
                // is the one after it.
                TSingleton<GameDataMgr>.S.GetMissionData().OnMissionDone(3);
                GameHost.UnlockBlocksTo(1003);
                FellowBunnyGirl girl = Main.GetComponentInChildren<FellowBunnyGirl>();
                GameObject spine = girl.GetComponentInChildren<Spine.Unity.SkeletonGraphic>(true).gameObject;
                // With blocks only up to 1003 open, 61 s pass and the girl's spine object stays
                // hidden.
                game.Run(61);
                Assert.False(spine.activeSelf);

                GameHost.UnlockBlocksTo(1004);
                // After 1004 opens, the girl reaches State.Wait within 61 s, and her spine object
                // is then shown.
                Assert.True(game.RunUntil(() => GameHost.Get<FellowBunnyGirl.State>(girl, "m_State") == FellowBunnyGirl.State.Wait, 61));
                Assert.True(spine.activeSelf);
                GameHost.Click(girl, "m_ClickBtn");
                AbstractPanel phone = GameHost.Panel(UIID.TelephonePanel);
                TDTelephoneConfig row = GameHost.Get<TDTelephoneConfig>(phone, "m_Data");
                int reward = GameHost.Get<int>(phone, "m_RewardValue");
                string[] range = row.value.Split('|');
                // The row's value holds two bounds split by '|'. The reward lies from the first up
                // to one below the second, so "10|20" would allow 10 to 19.
                Assert.InRange(reward, int.Parse(range[0]), int.Parse(range[1]) - 1);
                Assert.Equal("+" + reward, GameHost.Get<Text>(phone, "m_RewardText").text);
                Assert.Equal(TDLanguageTable.Get(row.description), GameHost.Get<Text>(phone, "m_DescriptionText").text);

                BigInteger coins = GameHost.player.GetCoinNum();
                int diamonds = GameHost.player.GetDiamondNum();
                GameHost.Click(phone, "m_AnswerBtn");
                // The row's type picks the currency: "Diamond" pays diamonds, any other type pays
                // coins.
                if (row.type == "Diamond")
                {
                    Assert.Equal(diamonds + reward, GameHost.player.GetDiamondNum());
                }
                else
                {
                    Assert.Equal((coins + reward).ToString(), GameHost.player.GetCoinNum().ToString());
                }
                Assert.Equal(1f, TSingleton<MissionMgr>.S.GetCurMissionItem().percent);
                Assert.True(game.RunUntil(() => GameHost.Panel(UIID.TelephonePanel) == null, 1));
                // After the panel closes, the girl's spine object is hidden again within 10 s.
                Assert.True(game.RunUntil(() => !spine.activeSelf, 10));
            }
        }

        [Fact]
        public void MapButtonOpensTheWorldMapWithItsTexts()
        {
            using (GameHost game = new GameHost())
            {
                GameHost.Click(Main, "m_MapBtn");
                AbstractPanel map = GameHost.Panel(UIID.MapPanel);
                Assert.Equal("World Map", GameHost.Get<Text>(map, "m_TitleText").text);
                Assert.Equal("Britain", GameHost.Get<Text>(map, "m_NameText").text);
                // Britain, selected on opening, shows no unlock button.
                Assert.False(GameHost.Get<Button>(map, "m_UnlockBtn").gameObject.activeSelf);

                // The second map image switches the panel to Japan, with its description and
                // unlock money.
                GameHost.Get<Button[]>(map, "m_MapImages")[1].onClick.Invoke();
                Assert.Equal("Japan", GameHost.Get<Text>(map, "m_NameText").text);
                Assert.Equal("New streets, new rivals, bigger money.\r\nOpens once every area of the first country is yours.",
                    GameHost.Get<Text>(map, "m_DescriptionText").text);
                Assert.Equal("6.57ac", GameHost.Get<Text>(map, "m_UnlockMoneyText").text);
                Assert.True(GameHost.Get<Button>(map, "m_UnlockBtn").gameObject.activeSelf);
                // The unlock button is visible for Japan but cannot be tapped.
                Assert.False(GameHost.Get<Button>(map, "m_UnlockBtn").interactable);

                GameHost.Click(map, "m_CloseBtn");
                Assert.True(game.RunUntil(() => GameHost.Panel(UIID.MapPanel) == null, 1));
            }
        }
    }
}

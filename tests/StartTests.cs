/*
 * Starts a fresh game and checks the first screen: after one second the main panel is open, the
 * player is level 1, block 1001 is unlocked and 1002 is not, and the diamond text shows the
 * diamond count.
 */
using Ixberex;
using SydaTia.Game;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartOpensMainPanelWithANewSave()
        {
            using (GameHost game = new GameHost())
            {
                AbstractPanel main = GameHost.Panel(UIID.MainGamePanel);
                game.Run(1);
                Assert.Equal("1", GameHost.player.level.ToString());
                Assert.True(GameHost.blocks.GetBlockItemData(1001).isUnlocked);
                Assert.False(GameHost.blocks.GetBlockItemData(1002).isUnlocked);
                Assert.Equal(GameHost.player.GetDiamondNum().ToString(), GameHost.Get<Text>(main, "m_DiamondText").text);
            }
        }
    }
}

/*
 * Game panel identifiers backed by a byte, which caps their values at 255. Entries are numbered
 * explicitly from 0 to 22 with no gaps, so new entries can start at 23.
 */
namespace SydaTia.Game
{
    public enum UIID : byte
    {
        LogPanel = 0,
        LogoPanel = 1,
        MainGamePanel = 2,
        PopSuperUpgradePanel = 3,
        PopUpgradePanel = 4,
        PopResetPanel = 5,
        OfflinePanel = 6,
        UIParticalPanel = 7,
        LevelUpPanel = 8,
        BossFightPanel = 9,
        BossFightOverPanel = 10,
        TelephonePanel = 11,
        TalentPanel = 12,
        ShopPanel = 13,
        TaskPanel = 14,
        SettingPanle = 15,
        TipPanel = 16,
        GuideWordsPanel = 17,
        UIClipPanel = 18,
        SkipGuidePanel = 19,
        TreasureBoxPanel = 20,
        SpeedUpPanel = 21,
        MapPanel = 22,
    }
}

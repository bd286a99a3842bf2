/*
 * Game event identifiers with explicit values from 0 to 39 and no gaps. They cover currency gains,
 * block upgrades and unlocks, boss fights, fellow actions, guide steps, panel opens and closes,
 * and load progress. Because every value is explicit, adding a member renumbers nothing.
 */
namespace SydaTia.Game
{
    public enum EventID
    {
        OnLanguageTableSwitchFinish=0,
        OnAddCoinNum=1,
        OnAddDiamondNum=2,
        OnBlockReachMaxUpgradeLevel=3,
        OnBlockUpgraded=4,
        OnBlockReseted=5,
        OnPlayerLevelUp=6,
        OnBlockUnlocked=7,
        OnBossDead=8,
        OnFightBossStart=9,
        OnFightBossEnd=10,
        OnMoneySpeedUp=11,
        OnMoneySpeedDown=12,
        OnExpSpeedUp=13,
        OnExpSpeedDown=14,
        OnUserFellowAtk=15,
        OnUserFellowIdle=16,
        OnBossFellowMove=17,
        OnBossFellowAtk=18,
        OnBossFellowIdle=19,
        /// <summary>
        /// OnUserFellowMove follows the boss fellow entries, so the user fellow events are not
        /// contiguous by value.
        /// </summary>
        OnUserFellowMove=20,
        OnBossAtkComplete=21,
        OnUserAtkComplete=22,
        OnBossFightOverPanelClosed=23,
        OnFightBossRestart=24,
        OnTalentUpgraded=25,
        OnGuideUpgrade=26,
        OnGuideSpeed=27,
        OnGuideUnlock=28,
        OnGuideReset=29,
        OnCargoPanelClose=30,
        OnTelephonePanelOpen=31,
        OnSuperUpgradeClose=32,
        OnPopUpgradeOpen=33,
        OnTelephonePanelClosed=34,
        OnLevelExpFull=35,
        OnUpgradeCostRefreshed=36,
        OnRefreshSpeedUpTime=37,
        OnBunnyGirlWaiting=38,
        OnUpdateLoadProgress=39,
    }
}

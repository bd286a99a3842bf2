/*
 * Builds the current mission entry for display. It reads the mission id stored in the mission
 * data, fetches that config item and fills in a completion fraction computed from game state. The
 * mission type decides which state is read: coin totals, unlocked block ids, boss progress, block
 * levels, talent upgrades, star counts or a call flag. The result is clamped to the range 0 to 1.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class MissionMgr : TSingleton<MissionMgr>
    {
        public MissionMgr()
        {

        }

        public TDMissionConfigTable.MissionItem GetCurMissionItem()
        {
            int id = TSingleton<GameDataMgr>.S.GetMissionData().curMissionId;
            TDMissionConfigTable.MissionItem item = TDMissionConfigTable.GetMissionItem(id);

            // Writes the computed fraction into the item before returning it, so callers read
            // progress from item.percent.
            item.percent = GetPercent(item);
            return item;
        }

        private float GetPercent(TDMissionConfigTable.MissionItem item)
        {
            BlockData blockData = TSingleton<GameDataMgr>.S.GetBlockData();
            MissionData missionData = TSingleton<GameDataMgr>.S.GetMissionData();
            float percent = 0;

            switch (item.type)
            {
                case MissionType.CollectCash:
                    BigInteger coinNum = missionData.GetMissionCoinNum();
                    BigInteger target = new BigInteger(item.goal);
                    // Progress is computed in thousandths as a BigInteger. For example, 250 coins
                    // against a goal of "1000" gives 250 × 1000 / 1000 = 250, and then 0.25. A
                    // value beyond the range of long counts as complete.
                    BigInteger permille = coinNum * 1000 / target;
                    if (permille > (BigInteger)long.MaxValue)
                    {
                        percent = 1f;
                    }
                    else
                    {
                        percent = BigInteger.ToInt64(permille) / 1000f;
                    }                   
                    break;
                case MissionType.UnlockArea:
                    int curUnlocked = blockData.GetMaxUnlockedBlockId();
                    int goalUnlocked = int.Parse(item.goal);

                    // Subtracting 1000 from both ids turns them into counts. For example, current
                    // 1003 against goal 1010 gives 3 / 10 = 0.3.
                    curUnlocked -= 1000;
                    goalUnlocked -= 1000;

                    percent = curUnlocked / (float)goalUnlocked;
                    break;
                case MissionType.DefeatBoss:
                    int bossNum = int.Parse(item.goal);
                    // The last boss id is compared directly with the goal count.
                    int curNum = TSingleton<GameDataMgr>.S.GetBossData().GetLastBossId();
                    percent = curNum / (float)bossNum;
                    break;
                case MissionType.AreaLv:
                    // Here the goal names a block id, and progress is that block's level over the
                    // level maximum.
                    int blockId = int.Parse(item.goal);
                    float maxLevel = Define.BLOCK_UPGRADE_LEVEL_MAX;
                    int curLevel = blockData.GetBlockItemData(blockId).upgradeLevel;
                    percent = curLevel / maxLevel;
                    break;
                case MissionType.UpgradeSkill:
                    int skillTalentNum = int.Parse(item.goal);
                    int curSkillNum = missionData.talentUpgradedNum;
                    percent = curSkillNum / (float)skillTalentNum;
                    break;
                case MissionType.AreaStars:
                    int targetNum = int.Parse(item.goal);
                    int curNumStar = GetBlockTotalStarNum();
                    percent = curNumStar / (float)targetNum;
                    break;
                case MissionType.AnswerCall:
                    if (missionData.isCallAnswered)
                    {
                        percent = 1;
                    }
                    else
                    {
                        percent = 0;
                    }
                    break;
                case MissionType.MaxLvAreaCount:
                    int targetCount = int.Parse(item.goal);
                    int curLvCount = GetMaxLvBlockNum();
                    percent = curLvCount / (float)targetCount;
                    break;
            }
            // Clamping keeps every type between 0 and 1, including counts above the target. A type
            // with no case stays 0.
            percent = Mathf.Clamp01(percent);

            return percent;
        }

        private int GetBlockTotalStarNum()
        {
            int starTotalNum = 0;
            BlockData blockData = TSingleton<GameDataMgr>.S.GetBlockData();
            foreach (BlockData.BlockItemData blockItem in blockData.blockItemDatas)
            {
                // Only unlocked blocks add stars.
                if (blockItem.isUnlocked)
                {
                    starTotalNum += blockItem.starLevel;
                }
            }
            return starTotalNum;
        }

        private int GetMaxLvBlockNum()
        {
            int maxLvCount = 0;
            BlockData blockData = TSingleton<GameDataMgr>.S.GetBlockData();
            foreach (BlockData.BlockItemData blockItem in blockData.blockItemDatas)
            {
                // Counts every block at or above the level maximum, without checking isUnlocked.
                if (blockItem.upgradeLevel >= Define.BLOCK_UPGRADE_LEVEL_MAX)
                {
                    maxLvCount += 1;
                }
            }
            return maxLvCount;
        }
    }
}

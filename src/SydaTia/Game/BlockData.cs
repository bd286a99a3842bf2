/*
 * Holds the saved state of blocks in four country lists and derives each block's economy from that
 * state. BlockData is the container that gets saved: it builds the lists, looks up boss ids by
 * reflection, marks itself dirty on each change and sends events. Each BlockItemData caches
 * income, upgrade cost and income per second as BigInteger values, computed lazily from
 * TDBlockConfigTable and scaled by GameConfig talent ratios and the speed scale. Upgrade and reset
 * start on the item, which refreshes its caches before calling back into BlockData. Unlock and ad
 * views also go through BlockData, which changes the flag or counter there. The lookups and totals
 * read only blockItemDatas.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Ixberex;
namespace SydaTia.Game
{
    public class BlockData : DataDirtyHandler
    {
        /// <summary>
        /// Stored through SetCreateCount, which also marks the data dirty; no other code in this
        /// class reads it.
        /// </summary>
        public int creatBlockCount;

        /// <summary>
        /// Blocks of the first country. SetDefaultValue fills this list, and it is the only list
        /// read by lookups, totals, Init and GetBlockItemList.
        /// </summary>
        public List<BlockItemData> blockItemDatas = new List<BlockItemData>();
        /// <summary>
        /// Lists for countries 2 to 4. SetOtherCountryBlockItemData fills all three together, with
        /// ids counting up from each country's start id.
        /// </summary>
        public List<BlockItemData> blockItemDatas2 = new List<BlockItemData>();
        public List<BlockItemData> blockItemDatas3 = new List<BlockItemData>();
        public List<BlockItemData> blockItemDatas4 = new List<BlockItemData>();
        public int curCountryId = 1;
        /// <summary>
        /// Kept as text and parsed with DateTime.Parse in CheckNextSupReady, so whatever
        /// SetNextSupUpTime stores must parse as a date and time.
        /// </summary>
        public string nextSupUpTime;
        public int superUpAdCount;
        [Serializable]
        public class BlockItemData
        {
            /// <summary>
            /// Key for every TDBlockConfigTable lookup. Within a country list the ids are
            /// consecutive from that country's start id.
            /// </summary>
            public int blockId;
            /// <summary>
            /// New items get 1, and each reset adds one. Values 2 and 3 select the income star
            /// ratios, and any other value uses 1. It also sets the exponent of the upgrade cost
            /// star multiplier.
            /// </summary>
            public int starLevel;
            public int upgradeLevel;
            public bool isUnlocked;
            public int watchedAdCount;
            public int bossId;
            /// <summary>
            /// m_BaseIncome, m_DeltaIncome and m_UpgradeBaseCost are loaded once from config and
            /// never cleared. m_CurUpgradeCost, m_CurIncome and m_IncomePerSec are recomputed on
            /// upgrade and reset. m_IncomeTemp and m_NextIncome hold the last ad-hoc result.
            /// </summary>
            BigInteger m_CurUpgradeCost;
            BigInteger m_UpgradeBaseCost;
            BigInteger m_BaseIncome;//最底收益
            BigInteger m_DeltaIncome;//每等级增加收益
            BigInteger m_CurIncome;
            BigInteger m_NextIncome;
            BigInteger m_IncomePerSec;
            BigInteger m_IncomeTemp;

            /// <summary>
            /// Leaves every field at its default, so star and upgrade levels are 0 until they are
            /// set.
            /// </summary>
            public BlockItemData()
            {

            }

            public BlockItemData(int blockId, int starLevel, int upgradeLevel, bool isUnlocked)
            {
                this.blockId = blockId;
                this.starLevel = starLevel;
                this.upgradeLevel = upgradeLevel;
                this.isUnlocked = isUnlocked;
            }

            /// <summary>
            /// Computes the income for the current upgradeLevel on first use, then returns the
            /// cached value. Later talent or config changes are not picked up until an upgrade or
            /// reset calls RefreshCurIncome.
            /// </summary>
            public BigInteger GetIncome()
            {
                if (m_CurIncome == null)
                {
                    RefreshCurIncome(upgradeLevel);
                }
                return m_CurIncome;
            }
            //计算升级一下一级收益
            public BigInteger GetIncome(int level)
            {
                // The current upgradeLevel's income is GetIncome(), which upgrades and resets
                // refresh. Any other level is computed here into m_IncomeTemp.
                if (level != upgradeLevel)
                {
                    if (m_BaseIncome == null)
                    {
                        m_BaseIncome = TDBlockConfigTable.GetIncomeBase(blockId);
                    }
                    if (m_DeltaIncome == null)
                    {
                        m_DeltaIncome = TDBlockConfigTable.GetIncomeDelta(blockId);
                    }
                    int starRatio = 1;
                    if (starLevel == 2)
                    {
                        starRatio = Define.BLOCK_STAR_INCOME_RATIO1TO2;
                    }
                    else if (starLevel == 3)
                    {
                        starRatio = Define.BLOCK_STAR_INCOME_RATIO2TO3;
                    }
                    // Example: base 100, delta 10, level 3 and star 1 give (100 + 10 * 2) * 1 =
                    // 120 before scaling.
                    m_IncomeTemp = (m_BaseIncome + m_DeltaIncome * (level - 1)) * starRatio;
                    float incomeRatio = GetTalentRatio();
                    // The talent ratio enters as an integer percent and the speed scale as tenths.
                    // Continuing with ratio 0.25 and speed scale 0.5: 120 * 125 / 100 = 150, then
                    // * 10 = 1500, then / 5 = 300.
                    m_IncomeTemp = m_IncomeTemp * (int)((1 + incomeRatio) * 100) / 100 * 10 / (int)(TSingleton<GameConfig>.S.fellowMoveSpeedScaleInRemoteCofing * 10);
                    // Any result of zero or less is replaced by a floor income of 20.
                    if (m_IncomeTemp <= 0)
                    {
                        m_IncomeTemp = 20;
                    }
                }
                return level == upgradeLevel ? GetIncome() : m_IncomeTemp;
            }

            /// <summary>
            /// Same formula as the one-argument overload, but it always computes, for a star level
            /// that may differ from this block's. It also writes m_IncomeTemp.
            /// </summary>
            public BigInteger GetIncome(int level, int starLevel)
            {
                if (m_BaseIncome == null)
                {
                    m_BaseIncome = TDBlockConfigTable.GetIncomeBase(blockId);
                }
                if (m_DeltaIncome == null)
                {
                    m_DeltaIncome = TDBlockConfigTable.GetIncomeDelta(blockId);
                }
                int starRatio = 1;
                if (starLevel == 2)
                {
                    starRatio = Define.BLOCK_STAR_INCOME_RATIO1TO2;
                }
                else if (starLevel == 3)
                {
                    starRatio = Define.BLOCK_STAR_INCOME_RATIO2TO3;
                }
                // The starLevel parameter hides the field. The star ratio therefore comes from the
                // argument, while base and delta still come from this block's config.
                m_IncomeTemp = (m_BaseIncome + m_DeltaIncome * (level - 1)) * starRatio;
                float incomeRatio = GetTalentRatio();
                m_IncomeTemp = m_IncomeTemp * (int)((1 + incomeRatio) * 100) / 100 * 10 / (int)(TSingleton<GameConfig>.S.fellowMoveSpeedScaleInRemoteCofing * 10);
                if (m_IncomeTemp <= 0)
                {
                    m_IncomeTemp = 20;
                }
                return m_IncomeTemp;
            }

            /// <summary>
            /// Writes m_CurIncome with the same formula as GetIncome(level, starLevel), but uses
            /// this block's own starLevel. RefreshIncomPerSec reads the result, so callers refresh
            /// income before income per second.
            /// </summary>
            void RefreshCurIncome(int level)
            {
                if (m_BaseIncome == null)
                {
                    m_BaseIncome = TDBlockConfigTable.GetIncomeBase(blockId);
                }
                if (m_DeltaIncome == null)
                {
                    m_DeltaIncome = TDBlockConfigTable.GetIncomeDelta(blockId);
                }
                int starRatio = 1;
                if (starLevel == 2)
                {
                    starRatio = Define.BLOCK_STAR_INCOME_RATIO1TO2;
                }
                else if (starLevel == 3)
                {
                    starRatio = Define.BLOCK_STAR_INCOME_RATIO2TO3;
                }
                m_CurIncome = (m_BaseIncome + m_DeltaIncome * (level - 1)) * starRatio;
                float incomeRatio = GetTalentRatio();
                m_CurIncome = m_CurIncome * (int)((1 + incomeRatio) * 100) / 100 * 10 / (int)(TSingleton<GameConfig>.S.fellowMoveSpeedScaleInRemoteCofing * 10);
                if (m_CurIncome <= 0)
                {
                    m_CurIncome = 20;
                }
            }

            /// <summary>
            /// Maps the block's config type name to its GameConfig ratio: the all-income talent
            /// plus the talent for that type. Any other name returns 1, which doubles income
            /// through the (1 + ratio) factor.
            /// </summary>
            float GetTalentRatio()
            {
                float incomeRatio = 1;
                switch (ItemName())
                {
                    case "Street":
                        incomeRatio = TSingleton<GameConfig>.S.GetStreetIncomeRatio();
                        break;
                    case "Harbor":
                        incomeRatio = TSingleton<GameConfig>.S.GetHarborIncomeRatio();
                        break;
                    case "Wine":
                        incomeRatio = TSingleton<GameConfig>.S.GetWineIncomeRatio();
                        break;
                    case "Tobacco":
                        incomeRatio = TSingleton<GameConfig>.S.GetTobaccoIncomeRatio();
                        break;
                    case "BlackMarket":
                        incomeRatio = TSingleton<GameConfig>.S.GetBlackMarketIncomeRatio();
                        break;
                    case "Casino":
                        incomeRatio = TSingleton<GameConfig>.S.GetCasinoIncomeRatio();
                        break;
                }
                return incomeRatio;
            }

            /// <summary>
            /// Returns how much income the next upgrade adds. It recomputes m_NextIncome on every
            /// call but reads the current income from the cache.
            /// </summary>
            public BigInteger GetIncomeUpgradeDelta()
            {
                if (m_BaseIncome == null)
                {
                    m_BaseIncome = TDBlockConfigTable.GetIncomeBase(blockId);
                }
                if (m_DeltaIncome == null)
                {
                    m_DeltaIncome = TDBlockConfigTable.GetIncomeDelta(blockId);
                }
                int starRatio = 1;
                if (starLevel == 2)
                {
                    starRatio = Define.BLOCK_STAR_INCOME_RATIO1TO2;
                }
                else if (starLevel == 3)
                {
                    starRatio = Define.BLOCK_STAR_INCOME_RATIO2TO3;
                }
                // Uses upgradeLevel rather than upgradeLevel - 1, so this is the income one level
                // up, scaled as GetIncome scales it. Only GetIncome's floor of 20 is skipped.
                m_NextIncome = (m_BaseIncome + m_DeltaIncome * upgradeLevel) * starRatio;
                float incomeRatio = GetTalentRatio();
                m_NextIncome = m_NextIncome * (int)((1 + incomeRatio) * 100) / 100 * 10 / (int)(TSingleton<GameConfig>.S.fellowMoveSpeedScaleInRemoteCofing * 10);
                return m_NextIncome - GetIncome();  
            }
            /// <summary>
            /// Computes the cost lazily on first use. Upgrades, resets and
            /// RefreshAllBlockItemUpgradeCost recompute it later.
            /// </summary>
            public BigInteger GetUpgradeCost()
            {
                if (m_CurUpgradeCost == null)
                {
                    RefreshUpgradeCost();  
                }
                return m_CurUpgradeCost;
            }

            /// <summary>
            /// Cost = base * growth^(level - 1) * star multiplier, then reduced by the
            /// upgrade-decrease talent. Each fractional factor is truncated to an integer percent.
            /// </summary>
            public void RefreshUpgradeCost()
            {
                if (m_UpgradeBaseCost == null)
                {
                    m_UpgradeBaseCost = TDBlockConfigTable.GetUpgradeBaseCoinCost(blockId);
                }
                int starRatio = (int)Math.Pow(Define.BLOCK_STAR_UPGRADE_RATIO, starLevel - 1);
                float upgradeDeltaRatio = TDBlockConfigTable.GetUpgradeDeltaCoinCostFloat(blockId);
                // Example: base 1000, growth 1.5, level 3 and star 1 give (int)(2.25 * 100) = 225,
                // so 1000 * 225 / 100 * 1 = 2250.
                int levelRatio = (int)(Mathf.Pow(upgradeDeltaRatio, upgradeLevel - 1) * 100);
                m_CurUpgradeCost = (m_UpgradeBaseCost * levelRatio) / 100 * starRatio;
                // A decrease talent of 0.2 makes the factor 80 percent, giving 2250 * 80 / 100 =
                // 1800.
                int uRatio = (int)((1 - TSingleton<GameConfig>.S.GetUpgradeDecreaseRatio()) * 100);
                m_CurUpgradeCost = (m_CurUpgradeCost * uRatio) / 100;
            }

            /// <summary>
            /// Marks the block unlocked through BlockData, then plays an experience trail effect.
            /// The experience is added only in the callback passed to the effect, using the amount
            /// read before the effect starts. The caches are not refreshed here.
            /// </summary>
            public void OnBlockUnlocked()
            {
                TSingleton<GameDataMgr>.S.GetBlockData().OnBlockUnlocked(this);
                int resetExp = GetExpWhenReset();
                TMonoSingleton<EffectMgr>.S.ShowUIEffectTrail("exp_Trail", new Vector3(1000,1000,7f), TMonoSingleton<EffectMgr>.S.expPos, 0.6f, () => {
                    TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddExp(resetExp);
                });

            }

            public void OnBlockReset()
            {
                // The star rises first, so the refreshed income and cost and the reset experience
                // all use the new star level. The upgrade level then restarts at 1.
                starLevel++;
                upgradeLevel = 1;
                // Income must be refreshed before income per second, which reads m_CurIncome
                // through GetIncome.
                RefreshCurIncome(upgradeLevel);
                RefreshUpgradeCost();
                RefreshIncomPerSec();
                TSingleton<GameDataMgr>.S.GetBlockData().OnBlockReset(this);
                int resetExp = GetExpWhenReset();
                TMonoSingleton<EffectMgr>.S.ShowUIEffectTrail("exp_Trail", new Vector3(1000, 1000, 7f), TMonoSingleton<EffectMgr>.S.expPos, 0.6f, () => {
                    TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddExp(resetExp);
                });
            }

            public void OnBlockUpgraded(int rate)
            {
                // rate is how many levels to add in one step. The new level is capped at
                // BLOCK_UPGRADE_LEVEL_MAX, but rate is passed on to BlockData unchanged.
                upgradeLevel += rate;
                upgradeLevel = Mathf.Min(upgradeLevel, Define.BLOCK_UPGRADE_LEVEL_MAX);
                // Same refresh order as OnBlockReset: income, then cost, then income per second.
                RefreshCurIncome(upgradeLevel);
                RefreshUpgradeCost();
                RefreshIncomPerSec();
                TSingleton<GameDataMgr>.S.GetBlockData().OnBlockUpgraded(this, rate);
            }

            /// <summary>
            /// Computed on first use, then cached until an upgrade or reset refreshes it.
            /// </summary>
            public BigInteger GetIncomePerSec()
            {
                if (m_IncomePerSec == null)
                {
                    RefreshIncomPerSec();
                }
                return m_IncomePerSec;
            }

            /// <summary>
            /// Income per second = income * fellows / interval, scaled by the speed scale in
            /// tenths. Example: income 300, 3 fellows, interval 2 and scale 0.5 give 300 * 3 / 2 =
            /// 450, then 450 * 5 / 10 = 225.
            /// </summary>
            void RefreshIncomPerSec()
            {
                int fellowCount = GetFellowCount();
                int incomeInterval = TDBlockConfigTable.GetIncomeInterval(blockId);
                int speedScale = (int)(TSingleton<GameConfig>.S.fellowMoveSpeedScaleInRemoteCofing * 10);
                m_IncomePerSec = (GetIncome() * fellowCount / incomeInterval) * speedScale / 10;
            }

            //每一级有多少fellow
            public int GetFellowCount()
            {
                return GetFellowCount(upgradeLevel);
            }

            public int GetFellowCount(int level)
            {
                int deltaCount = GetFellowUpgradeDeltaCount();
                // One fellow to start plus one more every deltaCount levels. Example: level 7,
                // delta 3 gives 1 + 2 = 3. A delta of 0 keeps the one fellow.
                return deltaCount == 0 ? 1 : 1 + Mathf.FloorToInt((float)level / deltaCount);
            }

            /// <summary>
            /// Returns deltaNum of the first People entry in the block's upgrade elements, or 0
            /// when the list is null or has no People entry.
            /// </summary>
            public int GetFellowUpgradeDeltaCount()
            {
                List<TDBlockConfigTable.UpgradeElementData> upgradeElementValues = TDBlockConfigTable.GetUpgradeElementValues(blockId);
                if (upgradeElementValues == null)
                {
                    return 0;
                }
                
                foreach (TDBlockConfigTable.UpgradeElementData element in upgradeElementValues)
                {
                    if (element.upgradeElementType == TDBlockConfigTable.UpgradeElementType.People)
                    {
                        return element.deltaNum;
                    }
                }
                return 0;
            }
            //每几级增加一格
            public int GetPlaceUpgradeDeltaCount()
            {
                // Returns deltaNum of the first Place entry, or 0 when the list has none.
                List<TDBlockConfigTable.UpgradeElementData> upgradeElementValues = TDBlockConfigTable.GetUpgradeElementValues(blockId);
                
                foreach (TDBlockConfigTable.UpgradeElementData element in upgradeElementValues)
                {
                    if (element.upgradeElementType == TDBlockConfigTable.UpgradeElementType.Place)
                    {
                        return element.deltaNum;
                    }
                }
                return 0;
            }

            public int GetPlaceCount()
            {
                return GetPlaceCount(upgradeLevel);
            }

            /// <summary>
            /// Move speed is 20 plus one per three levels, with the level capped first. Level 9
            /// gives 23.
            /// </summary>
            public int GetMoveSpeed(int level)
            {
                level = Mathf.Min(level, Define.BLOCK_UPGRADE_LEVEL_MAX);
                return 20 + level / 3;
            }
            //搬运速度
            public int GetCarrySpeed(int level)
            {
                // Level 9 gives 10 + 4 = 14, because integer division drops the half.
                level = Mathf.Min(level, Define.BLOCK_UPGRADE_LEVEL_MAX);
                return 10 + level / 2;
            }

            /// <summary>
            /// One place at level 1, plus one more for each full deltaCount levels after that.
            /// Level 7 with delta 3 gives 1 + 6 / 3 = 3. A delta of 0 gives no places, whereas
            /// GetFellowCount gives one fellow in that case.
            /// </summary>
            public int GetPlaceCount(int level)
            {
                int deltaCount = GetPlaceUpgradeDeltaCount();
                if (deltaCount != 0)
                {
                    return 1 + (level - 1) / deltaCount;
                }
                return 0;
            }

            /// <summary>
            /// Base experience for the block and star, multiplied by the talent experience ratio
            /// plus levelIncreaseScale, then truncated to int. levelIncreaseScale is 1, or 2 while
            /// a level speed-up runs.
            /// </summary>
            public int GetExpWhenUpgrade()
            {
                return (int)(TDBlockConfigTable.GetExpIncreaseBaseValue(blockId, starLevel) * (TSingleton<GameConfig>.S.GetExpRatio() + TSingleton<GameConfig>.S.levelIncreaseScale));
            }

            /// <summary>
            /// GetExpWhenReset and GetUpgradeExpDelta read the same config value for the current
            /// star level.
            /// </summary>
            public int GetExpWhenReset()
            {
                return TDBlockConfigTable.GetExpIncreaseDeltaValue(blockId, starLevel);
            }

            public int GetUpgradeExpDelta()
            {
                return TDBlockConfigTable.GetExpIncreaseDeltaValue(blockId, starLevel);
            }

            public int GetUnlockRequiredLevel()
            {
                return TDBlockConfigTable.GetUnlockRequiredLevel(blockId);
            }

            public void OnWatchedUnlockAd()
            {
                TSingleton<GameDataMgr>.S.GetBlockData().OnWatchedUnlockAd(this);
            }

            public string ItemName()
            {
                return TDBlockConfigTable.GetData(blockId).blockType;
            }

            public int GetWatchedAdCount()
            {
                return watchedAdCount;
            }

            public string GetSkinName()
            {
                return TDBlockConfigTable.GetFellowSkinName(blockId);
            }
            public SexType GetSexType()
            {
                return TDBlockConfigTable.GetFellowSexType(blockId);
            }
            public string GetCountryName()
            {
                return TDBlockConfigTable.GetCountry(blockId);
            }
            public string GetCargoImageName()
            {
                return TDBlockConfigTable.GetCargoImageName(blockId);
            }
            public bool CheckStarmax()
            {
                return starLevel >= Define.BLOCK_STAR_MAX;
            }


            public bool CheckLevelMax()
            {
                return upgradeLevel >= Define.BLOCK_UPGRADE_LEVEL_MAX;
            }

            /// <summary>
            /// At least one ad is required, and the count must cover the gap between the unlock
            /// level and the player level. An unlock level of 10 at player level 7 needs 3 ads.
            /// Once the player reaches the level, any one ad is enough.
            /// </summary>
            public bool CheckWatchedAdEnough()
            {
                if(watchedAdCount < 1)
                {
                    return false;
                }
                return watchedAdCount >= GetUnlockRequiredLevel() - TSingleton<GameDataMgr>.S.GetPlayerInfoData().level;
            }

            /// <summary>
            /// Besides returning the result, this sends the upgrade guide event when all of these
            /// hold: the start block is affordable, guide 1 is unfinished, its last step is below
            /// 1001, and guides are shown.
            /// </summary>
            public bool CheckUpgradeEnable()
            {
                bool res = GetUpgradeCost() <= TSingleton<GameDataMgr>.S.GetPlayerInfoData().GetCoinNum();
                if (res)
                {
                    if(blockId == Define.BLOCK_START_ID && !TMonoSingleton<GuideMgr>.S.IsGuideFinish(1))
                    {
                        if (TMonoSingleton<GuideMgr>.S.GetGuideLastStep(1) < 1001)
                        {
                            if (GameMgr.S.showGuide)
                            {
                                TSingleton<EventSystem>.S.Send(EventID.OnGuideUpgrade);
                            }
                        }
                    }
                }
                
                return res;
            }

            /// <summary>
            /// Compares the configured unlock coin cost with the player's coins. For block 1002, an
            /// affordable result also sends the unlock guide event while guides are shown.
            /// </summary>
            public bool CheckUnlockEnable()
            {
                bool res = TDBlockConfigTable.GetUnlockCoinCost(blockId) <= TSingleton<GameDataMgr>.S.GetPlayerInfoData().GetCoinNum();
                if(blockId == 1002 && res)
                {
                    if (GameMgr.S.showGuide)
                    {
                        TSingleton<EventSystem>.S.Send(EventID.OnGuideUnlock);
                    }
                }
                return res;
            }

            public bool CheckLevelUnlockEnable()
            {
                return TSingleton<GameDataMgr>.S.GetPlayerInfoData().level >= GetUnlockRequiredLevel();
            }
        }

        public BlockData()
        {

        }

        /// <summary>
        /// Rebuilds only the first country's list with default items, then marks the data dirty.
        /// </summary>
        public void SetDefaultValue()
        {
            SetCountryBlockItemData(blockItemDatas, Define.BLOCK_START_ID_1, Define.COUNTRY_MAX_BLOCK_NUM_1, "TDBossConfigTable");
            SetDataDirty();
        }

        /// <summary>
        /// Recomputes bossId for each first-country item from the boss table. Levels, stars and
        /// unlock state stay as they are.
        /// </summary>
        public void Init()
        {
            ResetBlockItemBossId(blockItemDatas, "TDBossConfigTable");
        }
        public void SetOtherCountryBlockItemData()
        {
            SetCountryBlockItemData(blockItemDatas2, Define.BLOCK_START_ID_2, Define.COUNTRY_MAX_BLOCK_NUM_2, "TDBossConfigTable");
            SetCountryBlockItemData(blockItemDatas3, Define.BLOCK_START_ID_3, Define.COUNTRY_MAX_BLOCK_NUM_3, "TDBossConfigTable");
            SetCountryBlockItemData(blockItemDatas4, Define.BLOCK_START_ID_4, Define.COUNTRY_MAX_BLOCK_NUM_4, "TDBossConfigTable");
            SetDataDirty();
        }
        /// <summary>
        /// Clears the list, then adds maxBlockCount items with consecutive ids from blockStartId.
        /// All start at star 1 and level 1, and only the first is unlocked.
        /// </summary>
        void SetCountryBlockItemData(List<BlockItemData> blockItemList, int blockStartId, int maxBlockCount, string bossConfigTableName)
        {
            blockItemList.Clear();
            for (int i = 0; i < maxBlockCount; i++)
            {
                BlockItemData blockItemData = null;
                if (i == 0)
                {
                    blockItemData = new BlockItemData(blockStartId + i, 1, 1, true);
                }
                else
                {
                    blockItemData = new BlockItemData(blockStartId + i, 1, 1, false);
                }
                blockItemList.Add(blockItemData);
                // The boss table is found by name in the SydaTia.Game namespace and must have a
                // public static parameterless GetBossPositionList. It is looked up and invoked
                // again for every item.
                Type t = Type.GetType("SydaTia.Game." + bossConfigTableName);
                MethodInfo mi = t.GetMethod("GetBossPositionList");
                object[] param = new object[] { };
                List<KeyValuePair<int, int>> bossPositionList = (List<KeyValuePair<int, int>>)mi.Invoke(null, param);
                // A pair's Key becomes bossId when its Value equals blockId - 1. With several
                // matches the last one wins, and with none bossId stays 0.
                foreach (var kv in bossPositionList)
                {
                    if (kv.Value == blockItemData.blockId - 1)
                    {
                        blockItemData.bossId = kv.Key;
                    }
                }
            }
        }
        void ResetBlockItemBossId(List<BlockItemData> blockItemList, string bossConfigTableName)
        {
            foreach (var blockItemData in blockItemList)
            {
                Type t = Type.GetType("SydaTia.Game." + bossConfigTableName);
                MethodInfo mi = t.GetMethod("GetBossPositionList");
                object[] param = new object[] { };
                List<KeyValuePair<int, int>> bossPositionList = (List<KeyValuePair<int, int>>)mi.Invoke(null, param);
                // Items with no matching pair keep the bossId they already had.
                foreach (var kv in bossPositionList)
                {
                    if (kv.Value == blockItemData.blockId - 1)
                    {
                        blockItemData.bossId = kv.Key;
                    }
                }
            }
        }
        public List<BlockItemData> GetBlockItemList()
        {
            if (curCountryId == 1)
            {
                return blockItemDatas;
            }         
            return blockItemDatas;
        }
        public void SetCreateCount(int count)
        {
            creatBlockCount = count;
            SetDataDirty();
        }

        /// <summary>
        /// Sets the flag and marks the data dirty but sends no event, unlike upgrade and reset.
        /// </summary>
        public void OnBlockUnlocked(BlockItemData data)
        {
            data.isUnlocked = true;
            SetDataDirty();
        }

        /// <summary>
        /// Only forwards the item in an event and marks the data dirty; the level change was
        /// already made on the item.
        /// </summary>
        public void OnBlockUpgraded(BlockItemData data, int rate)
        {
            TSingleton<EventSystem>.S.Send(EventID.OnBlockUpgraded, data);
            SetDataDirty();
        }

        public void OnBlockReset(BlockItemData data)
        {
            TSingleton<EventSystem>.S.Send(EventID.OnBlockReseted, data);
            SetDataDirty();
        }

        /// <summary>
        /// The ad counter is changed here rather than on the item, so each counted view also marks
        /// the data dirty.
        /// </summary>
        public void OnWatchedUnlockAd(BlockItemData data)
        {
            data.watchedAdCount++;
            SetDataDirty();
        }

        /// <summary>
        /// Linear search of the first country's list; returns null when the id is not there.
        /// </summary>
        public BlockItemData GetBlockItemData(int blockId)
        {
            foreach (var item in blockItemDatas)
            {
                if (item.blockId == blockId)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Starts from BLOCK_START_ID, so the result is never below it, even when nothing is
        /// unlocked.
        /// </summary>
        public int GetMaxUnlockedBlockId()
        {
            int blockId = Define.BLOCK_START_ID;
            foreach (var item in blockItemDatas)
            {
                if (item.isUnlocked && item.blockId > blockId)
                {
                    blockId = item.blockId;
                }
            }
            return blockId;
        }

        /// <summary>
        /// Sums the cached income per second of unlocked first-country blocks; locked blocks add
        /// nothing.
        /// </summary>
        public BigInteger GetTotalCoinIncreaseSpeed()
        {
            BigInteger coinSpeed = 0;
            foreach (var item in blockItemDatas)
            {
                if (item.isUnlocked)
                {
                    coinSpeed += item.GetIncomePerSec();
                }
            }
            return coinSpeed;
        }

        public void SetNextSupUpTime(string timeStr)
        {
            nextSupUpTime = timeStr;
            SetDataDirty();
        }

        public string GetNextSupUpTimeStr()
        {
            return nextSupUpTime;
        }
        /// <summary>
        /// SetNextSupUpTime must have stored a parseable time first, because DateTime.Parse throws
        /// on null or malformed text. The stored time is compared with local time.
        /// </summary>
        public bool CheckNextSupReady()
        {
            if(DateTime.Parse(GetNextSupUpTimeStr()) <= DateTime.Now)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Recomputes only unlocked blocks, then sends one OnUpgradeCostRefreshed event for the
        /// whole list.
        /// </summary>
        public void RefreshAllBlockItemUpgradeCost()
        {
            foreach (var item in blockItemDatas)
            {
                if (item.isUnlocked)
                {
                    item.RefreshUpgradeCost();
                }
            }
            TSingleton<EventSystem>.S.Send(EventID.OnUpgradeCostRefreshed);
        }

        public int GetSuperAdCount()
        {
            return superUpAdCount;
        }

        public void SetSuperAdCount(int count)
        {
            superUpAdCount = count;
            SetDataDirty();
        }
    }
}

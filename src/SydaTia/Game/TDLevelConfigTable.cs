/*
 * Parse loads the LevelConfig rows into a dictionary keyed by level. The getters read one field of
 * a level's row, either for a given level or for the player's current level taken from
 * GameDataMgr. GetData logs a warning and returns null for a level with no row, which is every
 * level before Parse has run. The getters use its result directly, so such a level ends in a
 * NullReferenceException.
 */
using System;
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Player level rows by level, 1 to 240.
    /// </summary>
    public static class TDLevelConfigTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "LevelConfig");

        public static TDTableMetaData metaData
        {
            get { return m_MetaData; }
        }

        private static Dictionary<int, TDLevelConfig> m_DataCache = new Dictionary<int, TDLevelConfig>();

        #region APIs

        /// <summary>
        /// Cumulative: the exp span of a level is the next level's value minus this one's.
        /// </summary>
        public static long GetPlayerUpgradeNeedExp(int level)
        {
            return GetData(level).upgradeNeedExp;
        }

        public static int GetPlayerLevelUpReward(int level)
        {
            return GetData(level).levelUpReward;
        }

        public static int GetCurrentPlayerHp()
        {
            // The level is read from GameDataMgr on each call, so the value follows the player's
            // level-ups without any caching here.
            return GetData(TSingleton<GameDataMgr>.S.GetPlayerInfoData().level).playerHP;
        }

        public static int GetCurrentPlayerATK()
        {
            return GetData(TSingleton<GameDataMgr>.S.GetPlayerInfoData().level).playerATK;
        }

        #endregion

        public static void Parse(byte[] fileData)
        {
            // Clearing first lets a second Parse replace every row.
            m_DataCache.Clear();

            DataStreamReader dataR = new DataStreamReader(fileData);
            int rows = dataR.GetRowCount();
            int[] fieldIndex = dataR.GetFieldIndex(TDLevelConfig.GetFieldHeadIndex());
            for (int i = 0; i < rows; i++)
            {
                TDLevelConfig memberInstance = new TDLevelConfig();
                memberInstance.ReadRow(dataR, fieldIndex);
                OnAddRow(memberInstance);
                memberInstance.Reset();
            }

            Log.i(string.Format("Parse Success TDLevelConfig"));
        }

        private static void OnAddRow(TDLevelConfig memberInstance)
        {
            int key = memberInstance.level;
            // With two rows for one level, the first is kept; each later one is logged as an error
            // and dropped.
            if (m_DataCache.ContainsKey(key))
            {
                Log.e(string.Format("Invaild,  TDLevelConfigTable Id already exists {0}", key));
                return;
            }
            m_DataCache.Add(key, memberInstance);
        }

        public static TDLevelConfig GetData(int key)
        {
            if (m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }
            Log.w(string.Format("Can't find key {0} in TDLevelConfig", key));
            return null;
        }
    }
}

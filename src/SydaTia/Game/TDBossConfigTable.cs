/*
 * Holds the boss configuration table in memory and answers per-boss lookups over it. Parse can be
 * called directly, through Reload, or through the metadata object that carries it. It clears both
 * collections, reads every row from the byte data, and stores each row whose bossID is new in a
 * dictionary keyed by bossID and in a list kept in file order. Most lookup methods scan that list
 * and return a fixed fallback when no row matches. GetWheelData and GetBossBonusData also split
 * pipe-separated text columns into typed pairs. All state is static, so every lookup sees only the
 * rows from the most recent Parse.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;
using Ixberex;

namespace SydaTia.Game
{
    public static class TDBossConfigTable
    {
        #region fields

        /// <summary>
        /// Pairs the Parse method with the table name "BossConfig" so the metadata object can
        /// trigger parsing of this table.
        /// </summary>
        private static TDTableMetaData m_MetaData =
            new TDTableMetaData(Parse, "BossConfig");
        /// <summary>
        /// The dictionary and the list always hold the same rows: the dictionary serves GetData and
        /// the duplicate check, and the list keeps file order for the scanning lookups.
        /// </summary>
        private static Dictionary<int, TDBossConfig> m_DataCache =
            new Dictionary<int, TDBossConfig>();
        private static List<TDBossConfig> m_DataList =
            new List<TDBossConfig>();
        
        /// <summary>
        /// GetWheelData fills this with the row's wheel time and rotation speed, plus item type and
        /// count pairs in the order the row lists them.
        /// </summary>
        public class WheelData
        {
            public float totalTime;
            public float roateSpeed;
            public List<KeyValuePair<WheelItemType, int>> wheelItemList = new List<KeyValuePair<WheelItemType, int>>();
        }

        public enum WheelItemType {
            Bullet,
            Skull,
        }

        public enum BossBonusType {
            Coin,
            Exp,
        }

        #endregion

        #region parse

        private static DTableOnParse m_OnParse;

        private static void CompleteRowAdd ( TDBossConfig tdData )
        {
        }

        #region APIs

        /// <summary>
        /// Builds a new list on every call, pairing each bossID with its bossPosition in file
        /// order.
        /// </summary>
        public static List<KeyValuePair<int, int>> GetBossPositionList () {
            List<KeyValuePair<int, int>> result = new List<KeyValuePair<int, int>>();
            foreach (TDBossConfig data in dataList) {
                result.Add(new KeyValuePair<int, int>(data.bossID, data.bossPosition));
            }

            return result;
        }

        /// <summary>
        /// Returns true when any row's bossPosition equals the argument, so the argument is
        /// compared against positions rather than boss IDs; each call rebuilds the whole position
        /// list.
        /// </summary>
        public static bool CheckShouldCreateBoss (int Id) {
            List<KeyValuePair<int, int>> bossDataList = GetBossPositionList();
            foreach (KeyValuePair<int, int> bossData in bossDataList) {
                if (bossData.Value == Id) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Falls back to -1 when no row has this bossID, as GetBossATK and GetBossTime do;
        /// GetATKTime and GetATKPower fall back to 0, so their callers cannot tell a missing boss
        /// from a zero value.
        /// </summary>
        public static int GetBossHP (int bossId) {
            foreach (TDBossConfig bossData in dataList) {
                if (bossData.bossID == bossId) {
                    return bossData.hp;
                }
            }
            return -1;
        }

        public static int GetBossATK (int bossId) {
            foreach (TDBossConfig bossData in dataList) {
                if (bossData.bossID == bossId) {
                    return bossData.atk;
                }
            }
            return -1;
        }

        public static int GetATKTime (int bossId) {
            foreach (TDBossConfig bossData in dataList) {
                if (bossData.bossID == bossId) {
                    return bossData.time;
                }
            }
            return 0;
        }

        public static int GetATKPower (int bossId) {
            foreach (TDBossConfig bossData in dataList) {
                if (bossData.bossID == bossId) {
                    return bossData.atkPower;
                }
            }
            return 0;
        }

        /// <summary>
        /// Private scan shared by the wheel and bonus readers; returns null on no match, which both
        /// readers log and pass on as null.
        /// </summary>
        static TDBossConfig GetBossConfig (int bossId) {
            foreach (TDBossConfig bossData in dataList) {
                if (bossData.bossID == bossId) {
                    return bossData;
                }
            }
            return null;
        }

        // 获取boss配置的轮盘数据
        public static WheelData GetWheelData (int bossId) {
            TDBossConfig  data = GetBossConfig(bossId);
            if (data == null) {
                Log.e("Can't find boss config, id is: " + bossId);
                return null;
            }
            WheelData wheelData = new WheelData();
            // The wheel time is read with a dot as the decimal point, whatever the device's culture;
            // float.Parse and int.Parse throw on malformed text.
            wheelData.totalTime = float.Parse(data.wheelTime, CultureInfo.InvariantCulture);
            wheelData.roateSpeed = data.wheelRotateSpeed;
            List<KeyValuePair<WheelItemType, int>> wheelItemList = new List<KeyValuePair<WheelItemType, int>>();
            // Names and counts are paired by position, so both columns need the same number of
            // entries: a shorter count column makes countStrList[i] throw
            // IndexOutOfRangeException, while extra counts are ignored. Example: "Bullet|Skull"
            // with "3|1" yields (Bullet, 3) then (Skull, 1).
            string[] itemStrList = data.wheelContent.Split('|');
            string[] countStrList = data.contentCount.Split('|');
            int length = itemStrList.Length;
            for (int i = 0; i < length; ++i) {
                // Enum.Parse here is case-sensitive, throws ArgumentException for a name that
                // isn't defined, and also accepts numeric text such as "1" for Skull.
                WheelItemType itemType = (WheelItemType) Enum.Parse(typeof(WheelItemType), itemStrList[i]);
                int itemCount = int.Parse(countStrList[i]);
                wheelItemList.Add(new KeyValuePair<WheelItemType, int>(itemType, itemCount));
            }
            wheelData.wheelItemList = wheelItemList;
            return wheelData;
        }

        // 获取boss配置的奖励宝箱数据
        public static List<KeyValuePair<BossBonusType, int>> GetBossBonusData (int bossId) {
            TDBossConfig  data = GetBossConfig(bossId);
            if (data == null) {
                Log.e("Can't find boss config, id is: " + bossId);
                return null;
            }
            List<KeyValuePair<BossBonusType, int>> bonusData = new List<KeyValuePair<BossBonusType, int>>();
            // Uses the same positional pairing as the wheel: lootType "Coin|Exp" with lootValue
            // "100|20" gives (Coin, 100) then (Exp, 20).
            string[] itemStrList = data.lootType.Split('|');
            string[] countStrList = data.lootValue.Split('|');
            int length = itemStrList.Length;
            for (int i = 0; i < length; ++i) {
                BossBonusType itemType = (BossBonusType) Enum.Parse(typeof(BossBonusType), itemStrList[i]);
                int itemCount = int.Parse(countStrList[i]);
                bonusData.Add(new KeyValuePair<BossBonusType, int>(itemType, itemCount));
            }
            return bonusData;
        }

        /// <summary>
        /// Returns the row's unlockTime field, or -1 when no row matches.
        /// </summary>
        public static int GetBossTime (int bossId) {
            foreach (TDBossConfig bossData in dataList) {
                if (bossData.bossID == bossId) {
                    return bossData.unlockTime;
                }
            }
            return -1;
        }

        /// <summary>
        /// The unlock cost is passed on as raw text; an empty string means no row matched.
        /// </summary>
        public static string GetBossUnlockCost (int bossId) {
            foreach (TDBossConfig bossData in dataList) {
                if (bossData.bossID == bossId) {
                    return bossData.unlockCost;
                }
            }
            return string.Empty;
        }
        
        #endregion

        public static TDTableMetaData metaData
        {
            get
            {
                return m_MetaData;
            }
        }

        public static void Parse(byte[] fileData)
        {
            // Clearing first makes each Parse, and therefore each Reload, replace the previous
            // table instead of appending to it.
            m_DataCache.Clear();
            m_DataList.Clear();

            DataStreamReader stream =
                new DataStreamReader(fileData);

            int rowAcount = stream.GetRowCount();
            // Looks up the column positions of the row type's field headers once; every ReadRow
            // call in the loop reuses that result.
            int[] fieldsIdx = stream.GetFieldIndex(
                    TDBossConfig.GetFieldHeadIndex());

            for (int i = 0; i < rowAcount; i++)
            {
                var memberInstance = new TDBossConfig();
                memberInstance.ReadRow(stream, fieldsIdx);
                OnAddRow(memberInstance);
                memberInstance.Reset();


                CompleteRowAdd(memberInstance);

            }
            Log.i(string.Format(
                        "Parse Success TDBossConfig"));
        }

        private static void OnAddRow(TDBossConfig memberInstance)
        {
            int idInstance =
                memberInstance.bossID;
            // On a duplicate bossID the first row stays, and the later row is logged and kept out
            // of both collections, so the dictionary and the list never diverge.
            if (m_DataCache.ContainsKey(idInstance))
            {


                Log.e(string.Format(
                        "Invaild,  TDBossConfigTable Id already exists {0}",
                        idInstance));
            }
            else
            {

                m_DataCache.Add(idInstance, memberInstance);
                m_DataList.Add(memberInstance);
            }
        }

        /// <summary>
        /// Reloading is a full Parse, so earlier rows are discarded.
        /// </summary>
        public static void Reload ( byte[] fileData )
        {
            Parse ( fileData );
        }

        #endregion

        /// <summary>
        /// Counts the distinct bossIDs kept, which equals the list length because rows always enter
        /// both collections together.
        /// </summary>
        public static int count
        {
            get
            {
                return m_DataCache.Count;
            }
        }

        public static List<TDBossConfig> dataList
        {
            get
            {
                return m_DataList;
            }
        }

        /// <summary>
        /// Keyed dictionary lookup, unlike the list scans above; logs a warning and returns null
        /// for an unknown key.
        /// </summary>
        public static TDBossConfig GetData(int key)
        {
            if (m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }

            Log.w(string.Format(
                        "Can't find key {0} in TDBossConfig", key));
            return null;
        }
    }
}

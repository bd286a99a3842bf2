using System;
using System.Collections.Generic;
using System.Globalization;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Block rows by block id (1001 on for the first country), with the getters the block data
    /// and views read.
    /// </summary>
    public static class TDBlockConfigTable
    {
        public enum UpgradeElementType
        {
            People,
            Place,
        }

        /// <summary>
        /// One entry of UpgradeElement/ElementValue: every deltaNum levels the block gains one
        /// more of upgradeElementType.
        /// </summary>
        public class UpgradeElementData
        {
            public UpgradeElementType upgradeElementType;
            public int deltaNum;

            public UpgradeElementData(UpgradeElementType type, int delta)
            {
                upgradeElementType = type;
                deltaNum = delta;
            }
        }

        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "BlockConfig");

        public static TDTableMetaData metaData
        {
            get { return m_MetaData; }
        }

        private static Dictionary<int, TDBlockConfig> m_DataCache = new Dictionary<int, TDBlockConfig>();
        /// <summary>
        /// Element lists are split once per block and kept until the next Parse.
        /// </summary>
        private static Dictionary<int, List<UpgradeElementData>> m_ElementCache = new Dictionary<int, List<UpgradeElementData>>();

        #region APIs

        public static BigInteger GetIncomeBase(int blockId)
        {
            return new BigInteger(GetData(blockId).incomeBase);
        }

        public static BigInteger GetIncomeDelta(int blockId)
        {
            return new BigInteger(GetData(blockId).incomeIncreaseNum);
        }

        /// <summary>
        /// Seconds between two payouts of one fellow.
        /// </summary>
        public static int GetIncomeInterval(int blockId)
        {
            return GetData(blockId).incomeInterval;
        }

        public static BigInteger GetUnlockCoinCost(int blockId)
        {
            return GetData(blockId).GetUnlockCost();
        }

        public static int GetUnlockRequiredLevel(int blockId)
        {
            return GetData(blockId).requireLevel;
        }

        public static BigInteger GetUpgradeBaseCoinCost(int blockId)
        {
            return GetData(blockId).GetUpgradeBaseCoinCost();
        }

        /// <summary>
        /// UpgradeIncreaseCost is the factor the upgrade cost grows by per level, e.g. "1.08".
        /// </summary>
        public static float GetUpgradeDeltaCoinCostFloat(int blockId)
        {
            return float.Parse(GetData(blockId).upgradeIncreaseCost, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// UpgradeElement "People|Place" with ElementValue "5|10" gives one more fellow every 5
        /// levels and one more place every 10. Null for an unknown block.
        /// </summary>
        public static List<UpgradeElementData> GetUpgradeElementValues(int blockId)
        {
            List<UpgradeElementData> result;
            if (m_ElementCache.TryGetValue(blockId, out result))
            {
                return result;
            }

            TDBlockConfig data = GetData(blockId);
            if (data == null)
            {
                return null;
            }

            result = new List<UpgradeElementData>();
            string[] typeArray = data.upgradeElement.Split('|');
            string[] valueArray = data.elementValue.Split('|');
            for (int i = 0; i < typeArray.Length; i++)
            {
                UpgradeElementType type = (UpgradeElementType)Enum.Parse(typeof(UpgradeElementType), typeArray[i]);
                result.Add(new UpgradeElementData(type, int.Parse(valueArray[i])));
            }
            m_ElementCache.Add(blockId, result);
            return result;
        }

        /// <summary>
        /// Exp of one upgrade at the given star: BaseExp holds one value per star, "1|3|9".
        /// </summary>
        public static int GetExpIncreaseBaseValue(int blockId, int starLevel)
        {
            return GetValueByStar(GetData(blockId).baseExp, starLevel);
        }

        /// <summary>
        /// Exp of reaching the given star (star 1 is the unlock): IncreaseExp, one value per star.
        /// </summary>
        public static int GetExpIncreaseDeltaValue(int blockId, int starLevel)
        {
            return GetValueByStar(GetData(blockId).increaseExp, starLevel);
        }

        /// <summary>
        /// FellowID "Man_01" is the fellows' skin name; the part before '_' is their SexType.
        /// </summary>
        public static string GetFellowSkinName(int blockId)
        {
            return GetData(blockId).fellowID;
        }

        public static SexType GetFellowSexType(int blockId)
        {
            string fellowId = GetData(blockId).fellowID;
            return (SexType)Enum.Parse(typeof(SexType), fellowId.Split('_')[0]);
        }

        /// <summary>
        /// AreaID counts the countries from 1 in CountyType order, so "1" is Italy.
        /// </summary>
        public static string GetCountry(int blockId)
        {
            int areaId = int.Parse(GetData(blockId).areaID);
            return ((CountyType)(areaId - 1)).ToString();
        }

        public static string GetCargoImageName(int blockId)
        {
            return GetData(blockId).cargoImage;
        }

        /// <summary>
        /// Star 1 takes the first value; a star past the list takes the last.
        /// </summary>
        private static int GetValueByStar(string values, int starLevel)
        {
            string[] valueArray = values.Split('|');
            int index = Math.Max(0, Math.Min(starLevel - 1, valueArray.Length - 1));
            return int.Parse(valueArray[index]);
        }

        #endregion

        public static void Parse(byte[] fileData)
        {
            // Clearing first makes a reload replace the table instead of merging into it.
            m_DataCache.Clear();
            m_ElementCache.Clear();

            DataStreamReader dataR = new DataStreamReader(fileData);
            int rows = dataR.GetRowCount();
            int[] fieldIndex = dataR.GetFieldIndex(TDBlockConfig.GetFieldHeadIndex());
            for (int i = 0; i < rows; i++)
            {
                TDBlockConfig memberInstance = new TDBlockConfig();
                memberInstance.ReadRow(dataR, fieldIndex);
                OnAddRow(memberInstance);
                memberInstance.Reset();
            }

            Log.i(string.Format("Parse Success TDBlockConfig"));
        }

        /// <summary>
        /// Duplicate ids keep the first row; later ones are logged and dropped.
        /// </summary>
        private static void OnAddRow(TDBlockConfig memberInstance)
        {
            int key = memberInstance.blockID;
            if (m_DataCache.ContainsKey(key))
            {
                Log.e(string.Format("Invaild,  TDBlockConfigTable Id already exists {0}", key));
                return;
            }
            m_DataCache.Add(key, memberInstance);
        }

        /// <summary>
        /// Logs a warning and returns null for an unknown id.
        /// </summary>
        public static TDBlockConfig GetData(int key)
        {
            if (m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }
            Log.w(string.Format("Can't find key {0} in TDBlockConfig", key));
            return null;
        }
    }
}

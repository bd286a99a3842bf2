using System;
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Builds the mission records from the MissionConfig table. Parse must run before Init.
    /// </summary>
    public static class TDMissionConfigTable
    {
        private static List<MissionItem> m_MissionItems = new List<MissionItem>();

        public class MissionItem
        {
            public int id;
            public MissionType type;
            /// <summary>
            /// Coins for CollectCash, a block id for UnlockArea and AreaLv, a count otherwise.
            /// </summary>
            public string goal;
            public int reward;
            public string title;
            public string description;
            /// <summary>
            /// Progress from 0 to 1, set by MissionMgr.
            /// </summary>
            public float percent;

            /// <summary>
            /// The goal as the description shows it: coins formatted, a block id as the block's
            /// name.
            /// </summary>
            public string GetGoal()
            {
                switch (type)
                {
                    case MissionType.CollectCash:
                        return StringHelper.FormatBigMoney(new BigInteger(goal));
                    case MissionType.UnlockArea:
                    case MissionType.AreaLv:
                        return TDLanguageTable.Get("BlockName_" + (int.Parse(goal) - 1000).ToString("00"));
                    default:
                        return goal;
                }
            }
        }

        /// <summary>
        /// Rebuilds the records from the table rows.
        /// </summary>
        public static void Init()
        {
            m_MissionItems.Clear();
            foreach (TDMissionConfig data in m_DataList)
            {
                MissionItem item = new MissionItem();
                item.id = data.missionID;
                // Enum.Parse throws when Type matches no MissionType name.
                item.type = (MissionType)Enum.Parse(typeof(MissionType), data.type);
                item.goal = data.goal;
                item.reward = data.reward;
                item.title = data.title;
                item.description = data.description;
                m_MissionItems.Add(item);
            }
        }

        /// <summary>
        /// Logs a warning and returns null for an unknown id.
        /// </summary>
        public static MissionItem GetMissionItem(int id)
        {
            foreach (MissionItem item in m_MissionItems)
            {
                if (item.id == id)
                {
                    return item;
                }
            }
            Log.w(string.Format("Can't find mission {0} in TDMissionConfigTable", id));
            return null;
        }

        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "MissionConfig");

        public static TDTableMetaData metaData
        {
            get { return m_MetaData; }
        }

        private static Dictionary<int, TDMissionConfig> m_DataCache = new Dictionary<int, TDMissionConfig>();
        private static List<TDMissionConfig> m_DataList = new List<TDMissionConfig>();

        public static void Parse(byte[] fileData)
        {
            m_DataCache.Clear();
            m_DataList.Clear();

            DataStreamReader dataR = new DataStreamReader(fileData);
            int rows = dataR.GetRowCount();
            int[] fieldIndex = dataR.GetFieldIndex(TDMissionConfig.GetFieldHeadIndex());
            for (int i = 0; i < rows; i++)
            {
                TDMissionConfig memberInstance = new TDMissionConfig();
                memberInstance.ReadRow(dataR, fieldIndex);
                OnAddRow(memberInstance);
                memberInstance.Reset();
            }

            Log.i(string.Format("Parse Success TDMissionConfig"));
        }

        private static void OnAddRow(TDMissionConfig memberInstance)
        {
            int key = memberInstance.missionID;
            if (m_DataCache.ContainsKey(key))
            {
                Log.e(string.Format("Invaild,  TDMissionConfigTable Id already exists {0}", key));
                return;
            }
            m_DataCache.Add(key, memberInstance);
            m_DataList.Add(memberInstance);
        }
    }
}

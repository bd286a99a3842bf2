/*
 * Loads the passive skill table from binary data into an ID-keyed dictionary and an ordered list.
 * Init then builds talent entries from those rows, with parsed types and cost lists. Parse must
 * run before Init, and GetTalentItemData searches the entries Init appends. Rows with a repeated
 * ID are logged and dropped, and lookups of unknown IDs return null.
 */
using System;
using System.Collections.Generic;
using Ixberex;
using UnityEngine;
using SydaTia.Game;

namespace SydaTia.Game
{
	public static class TDPassiveSkillConfigTable
	{
        //被动天赋数据
        public static List<TalentItemData> talentItemDatas = new List<TalentItemData>();
        public class TalentItemData
        {
            public int id;
            public string name;
            public string description;
            public TalentType type;
            public int skillValue;
            //消费类型
            public List<UpgradeTalentCost> costList = new List<UpgradeTalentCost>();
        }

        public class UpgradeTalentCost
        {
            public CostType costType;
            public int num;

            public UpgradeTalentCost(CostType type,int value)
            {
                costType = type;
                num = value;
            }
        }

        private static DTableOnParse m_OnParse;

        private static void CompleteRowAdd(TDPassiveSkillConfig tdData)
        {

        }

        /// <summary>
        /// Must run after Parse. It appends to talentItemDatas without clearing it, so each call
        /// adds another full set of entries.
        /// </summary>
        public static void Init()
        {
            for (int i = 0; i < m_DataCache.Count; i++)
            {
                // Looks up IDs 1 through count, so the table's IDs must be exactly that run. A
                // missing ID makes GetData return null, and the next field access throws.
                int id = i + 1;
                TDPassiveSkillConfig data = GetData(id);

                var talentItemData = new TalentItemData();
                talentItemData.id = id;
                talentItemData.name = data.skillName;
                talentItemData.description = data.skillDescription;
                // Enum.Parse throws on a name not in TalentType; a numeric string such as "3" maps
                // to OfflineEarning.
                talentItemData.type = (TalentType)Enum.Parse(typeof(TalentType), data.skillType);
                talentItemData.costList = ParseCost(data.skillCost);
                talentItemData.skillValue = data.skillValue;

                talentItemDatas.Add(talentItemData);
            }
        }

        /// <summary>
        /// Linear search that returns the first entry with a matching ID, or null when none
        /// matches.
        /// </summary>
        public static TalentItemData GetTalentItemData(int id)
        {
            TalentItemData result = null;
            foreach (var itemData in talentItemDatas)
            {
                if(itemData.id == id)
                {
                    result = itemData;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Reads "Type,num" pairs joined by '|'. For example, "Diamond,100|Coin,5" gives two costs:
        /// Diamond 100 and Coin 5. An empty string, or a pair without a comma, throws.
        /// </summary>
        private static List<UpgradeTalentCost> ParseCost(string costStr)
        {
            List<UpgradeTalentCost> datas = new List<UpgradeTalentCost>();

            string[] dataStrArray = costStr.Split('|');
            foreach(string dataStr in dataStrArray)
            {
                string[] data = dataStr.Split(',');
                CostType type = (CostType)Enum.Parse(typeof(CostType), data[0]);
                int num = int.Parse(data[1]);
                datas.Add(new UpgradeTalentCost(type, num));
            }

            return datas;
        }


        /// <summary>
        /// Pairs this table's name with Parse, so the metadata carries the callback that fills this
        /// table.
        /// </summary>
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "PassiveSkillConfig");

		/// <summary>
		/// TDTableMetaData--Mets about the table 
		///这个表格的元信息
		/// </summary>
		public static TDTableMetaData metaData
		{
			get { return m_MetaData; }
		}

		private static Dictionary<int, TDPassiveSkillConfig> m_DataCache = new Dictionary<int, TDPassiveSkillConfig>();
		private static List<TDPassiveSkillConfig> m_DataList = new List<TDPassiveSkillConfig>();

		public static void Parse(byte[] fileData)
		{
			m_DataCache.Clear ();
			m_DataList.Clear ();
			
			DataStreamReader dataR = new DataStreamReader (fileData);
			int rows = dataR.GetRowCount ();
			// Maps each column in the file's header to the field code that ReadRow switches on.
			int[] fieldIndex = dataR.GetFieldIndex (TDPassiveSkillConfig.GetFieldHeadIndex ());
			for (int i = 0; i < rows; i++)
			{
            	TDPassiveSkillConfig memberInstance = new TDPassiveSkillConfig ();
				memberInstance.ReadRow (dataR, fieldIndex);
            	OnAddRow(memberInstance);
            	memberInstance.Reset ();
            	CompleteRowAdd(memberInstance);
			}

            Log.i(string.Format("Parse Success TDPassiveSkillConfig"));
		}

		/// <summary>
		/// On a repeated skillID the first row wins. The later row is logged and stored in neither
		/// collection, which keeps count equal to the list length.
		/// </summary>
		private static void OnAddRow(TDPassiveSkillConfig memberInstance)
		{
			int key = memberInstance.skillID;
			if(m_DataCache.ContainsKey(key))
			{
				Log.e ((string.Format ("Invaild,  TDPassiveSkillConfigTable Id already exists {0}", key)));
				return;
			}
			m_DataCache.Add (key, memberInstance);
			m_DataList.Add(memberInstance);
		}

		public static void Reload(byte[] fileData)
		{
			Parse (fileData);
		}

		public static int count
		{
			get
			{
				return m_DataCache.Count;
			}
		}

		public static List<TDPassiveSkillConfig> dataList
		{
			get
			{
				return m_DataList;
			}
		}

		/// <summary>
		/// Logs a warning and returns null for an unknown key, so callers must check the result
		/// before using it.
		/// </summary>
		public static TDPassiveSkillConfig GetData(int key)
		{
            if (m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }
            Log.w(string.Format("Can't find key {0} in TDPassiveSkillConfig", key));
            return null;
		}

        /// <summary>
        /// Explicit values start at 1, so a numeric skillType of "0" still parses, into a value
        /// with no name.
        /// </summary>
        public enum TalentType
        {
            AllIncom = 1,          //单日所有收益翻倍   
            ExpEnhance = 2,        //单日经验增益      
            OfflineEarning = 3,    //离线收益增益 
            VIPEnhance = 4,        //获得VIP额外收益 
            StreetEnhance = 5,     //首饰店类型收益    
            HarborEnhance = 6,     //码头类型收益     
            WineEnhance = 7,       //酒馆类型收益      
            TobaccoEnhance = 8,    //烟厂类型收益 
            BlackMarketEnhance = 9,//夜市类型收益      
            CasinoEnhance = 10     //赌场类型收益
        }

        /// <summary>
        /// Default numbering runs from RMB at 0 to AD at 3, so cost strings can name either the
        /// member or its number.
        /// </summary>
        public enum CostType
        {
            RMB,
            Diamond,
            Coin,
            AD,
        }

    }
}

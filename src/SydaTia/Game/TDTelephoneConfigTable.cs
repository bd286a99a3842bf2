/*
 * Loads the telephone table from binary data into an ID-keyed dictionary and an ordered list. It
 * also turns a row's "min|max" value text into a random integer. Parse clears both collections
 * before refilling them, and Reload does the same.
 */
using System;
using System.Collections.Generic;
using Ixberex;
using UnityEngine;
using SydaTia.Game;

namespace SydaTia.Game
{
	public static class TDTelephoneConfigTable
	{
        private static DTableOnParse m_OnParse;

        private static void CompleteRowAdd(TDTelephoneConfig tdData)
        {

        }

        /// <summary>
        /// Value holds "min|max". For "10|20", the int overload of Random.Range returns 10 to 19,
        /// since max is excluded. An unknown id makes GetData return null, and .value then throws.
        /// </summary>
        public static int GetValue(int id)
        {
            string value = GetData(id).value;
            string[] valueArray = value.Split('|');
            int min = int.Parse(valueArray[0]);
            int max = int.Parse(valueArray[1]);
            return UnityEngine.Random.Range(min, max);
        }

        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "TelephoneConfig");

		/// <summary>
		/// TDTableMetaData--Mets about the table 
		/// 这个表格的元信息
		/// </summary>
		public static TDTableMetaData metaData
		{
			get { return m_MetaData; }
		}

		private static Dictionary<int, TDTelephoneConfig> m_DataCache = new Dictionary<int, TDTelephoneConfig>();
		private static List<TDTelephoneConfig> m_DataList = new List<TDTelephoneConfig>();

		public static void Parse(byte[] fileData)
		{
			m_DataCache.Clear ();
			m_DataList.Clear ();
			
			DataStreamReader dataR = new DataStreamReader (fileData);
			int rows = dataR.GetRowCount ();
			int[] fieldIndex = dataR.GetFieldIndex (TDTelephoneConfig.GetFieldHeadIndex ());
			// Each row gets a fresh instance, which OnAddRow stores before Reset and
			// CompleteRowAdd run on it.
			for (int i = 0; i < rows; i++)
			{
            	TDTelephoneConfig memberInstance = new TDTelephoneConfig ();
				memberInstance.ReadRow (dataR, fieldIndex);
            	OnAddRow(memberInstance);
            	memberInstance.Reset ();
            	CompleteRowAdd(memberInstance);
			}

            Log.i(string.Format("Parse Success TDTelephoneConfig"));
		}

		/// <summary>
		/// A repeated telephoneID keeps the first row. The later one is logged and stored nowhere.
		/// </summary>
		private static void OnAddRow(TDTelephoneConfig memberInstance)
		{
			int key = memberInstance.telephoneID;
			if(m_DataCache.ContainsKey(key))
			{
				Log.e ((string.Format ("Invaild,  TDTelephoneConfigTable Id already exists {0}", key)));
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

		public static List<TDTelephoneConfig> dataList
		{
			get
			{
				return m_DataList;
			}
		}

		/// <summary>
		/// Logs a warning and returns null when the key is absent.
		/// </summary>
		public static TDTelephoneConfig GetData(int key)
		{
            if (m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }
            Log.w(string.Format("Can't find key {0} in TDTelephoneConfig", key));
            return null;
		}
	}
}

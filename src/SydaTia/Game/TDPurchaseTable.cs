/*
 * Parse stores each PurchaseConfig row in a dictionary under its string Id, and GetData looks a
 * row up by that Id. Before Parse runs, every lookup misses.
 */
using System;
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    public static class TDPurchaseTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "PurchaseConfig");

        public static TDTableMetaData metaData
        {
            get { return m_MetaData; }
        }

        private static Dictionary<string, TDPurchase> m_DataCache = new Dictionary<string, TDPurchase>();

        public static void Parse(byte[] fileData)
        {
            // Clearing first lets a second Parse replace every row.
            m_DataCache.Clear();

            DataStreamReader dataR = new DataStreamReader(fileData);
            int rows = dataR.GetRowCount();
            int[] fieldIndex = dataR.GetFieldIndex(TDPurchase.GetFieldHeadIndex());
            for (int i = 0; i < rows; i++)
            {
                TDPurchase memberInstance = new TDPurchase();
                memberInstance.ReadRow(dataR, fieldIndex);
                OnAddRow(memberInstance);
                memberInstance.Reset();
            }

            Log.i(string.Format("Parse Success TDPurchase"));
        }

        private static void OnAddRow(TDPurchase memberInstance)
        {
            // A row with no Id gets the empty string as its key, because a Dictionary key can't be
            // null.
            string key = memberInstance.id ?? string.Empty;
            // For a repeated Id, the first row is kept and later ones are logged and dropped.
            if (m_DataCache.ContainsKey(key))
            {
                Log.e(string.Format("Invaild,  TDPurchaseTable Id already exists {0}", key));
                return;
            }
            m_DataCache.Add(key, memberInstance);
        }

        /// <summary>
        /// Logs a warning and returns null for an unknown id.
        /// </summary>
        public static TDPurchase GetData(string key)
        {
            // The null check comes first because ContainsKey throws ArgumentNullException for a
            // null key. A null key therefore logs the warning and returns null.
            if (key != null && m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }
            Log.w(string.Format("Can't find key {0} in TDPurchase", key));
            return null;
        }
    }
}

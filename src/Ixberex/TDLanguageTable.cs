using System.Collections.Generic;

namespace Ixberex
{
    /// <summary>
    /// Display texts by key, from the Language table (columns Key and Value).
    /// </summary>
    public static class TDLanguageTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "Language");
        private static Dictionary<string, string> m_DataCache = new Dictionary<string, string>();

        public static TDTableMetaData GetLanguageMetaData()
        {
            return m_MetaData;
        }

        public static void Parse(byte[] fileData)
        {
            m_DataCache.Clear();

            DataStreamReader.ReadKeyValueRows(fileData, m_DataCache, "TDLanguageTable");
            Log.i(string.Format("Parse Success TDLanguageTable"));
        }

        /// <summary>
        /// An unknown key logs a warning and comes back as the text itself.
        /// </summary>
        public static string Get(string key)
        {
            string value;
            if (key != null && m_DataCache.TryGetValue(key, out value))
            {
                return value;
            }
            Log.w(string.Format("Can't find key {0} in TDLanguageTable", key));
            return key;
        }
    }
}

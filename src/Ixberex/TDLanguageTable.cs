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

            DataStreamReader dataR = new DataStreamReader(fileData);
            int rows = dataR.GetRowCount();
            Dictionary<string, int> head = new Dictionary<string, int>(2) { { "Key", 0 }, { "Value", 1 } };
            int[] fieldIndex = dataR.GetFieldIndex(head);
            for (int i = 0; i < rows; i++)
            {
                string key = string.Empty;
                string value = string.Empty;
                int col;
                while ((col = dataR.MoreFieldOnRow()) != -1)
                {
                    switch (fieldIndex[col])
                    {
                        case 0:
                            key = dataR.ReadString();
                            break;
                        case 1:
                            value = dataR.ReadString();
                            break;
                        default:
                            break;
                    }
                }

                if (m_DataCache.ContainsKey(key))
                {
                    Log.e(string.Format("Invaild,  TDLanguageTable Id already exists {0}", key));
                    continue;
                }
                m_DataCache.Add(key, value);
            }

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

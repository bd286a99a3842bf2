using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// The remote config's values as shipped (columns Key and Value): the A/B test switches that
    /// AbTestActor reads.
    /// </summary>
    public static class TDRemoteConfigTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "RemoteConfig");

        public static TDTableMetaData metaData
        {
            get { return m_MetaData; }
        }

        private static Dictionary<string, string> m_DataCache = new Dictionary<string, string>();

        public static void Parse(byte[] fileData)
        {
            m_DataCache.Clear();

            DataStreamReader dataR = new DataStreamReader(fileData);
            int rows = dataR.GetRowCount();
            int[] fieldIndex = dataR.GetFieldIndex(new Dictionary<string, int>(2) { { "Key", 0 }, { "Value", 1 } });
            for (int i = 0; i < rows; i++)
            {
                string key = string.Empty;
                string value = string.Empty;
                int col;
                while ((col = dataR.MoreFieldOnRow()) != -1)
                {
                    if (fieldIndex[col] == 0)
                    {
                        key = dataR.ReadString();
                    }
                    else if (fieldIndex[col] == 1)
                    {
                        value = dataR.ReadString();
                    }
                }
                m_DataCache[key] = value;
            }

            Log.i(string.Format("Parse Success TDRemoteConfig, {0} rows", rows));
        }

        /// <summary>
        /// Null for a key the config does not hold.
        /// </summary>
        public static string GetValue(string key)
        {
            string value;
            m_DataCache.TryGetValue(key, out value);
            return value;
        }
    }
}

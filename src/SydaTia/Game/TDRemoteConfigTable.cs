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

            DataStreamReader.ReadKeyValueRows(fileData, m_DataCache, "TDRemoteConfigTable");
            Log.i(string.Format("Parse Success TDRemoteConfig, {0} rows", m_DataCache.Count));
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

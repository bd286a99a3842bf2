using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// The framework's remote config defaults. The game preloads the table but reads none of its
    /// rows, so Parse only reads the file.
    /// </summary>
    public static class TDRemoteConfigTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "RemoteConfig");

        public static TDTableMetaData metaData
        {
            get { return m_MetaData; }
        }

        public static void Parse(byte[] fileData)
        {
            DataStreamReader dataR = new DataStreamReader(fileData);
            Log.i(string.Format("Parse Success TDRemoteConfig, {0} rows", dataR.GetRowCount()));
        }
    }
}

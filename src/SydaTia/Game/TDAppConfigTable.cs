using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// The framework's app settings. The game preloads the table but reads none of its
    /// rows, so Parse only reads the file.
    /// </summary>
    public static class TDAppConfigTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "AppConfig");

        public static TDTableMetaData metaData
        {
            get { return m_MetaData; }
        }

        public static void Parse(byte[] fileData)
        {
            DataStreamReader dataR = new DataStreamReader(fileData);
            Log.i(string.Format("Parse Success TDAppConfig, {0} rows", dataR.GetRowCount()));
        }
    }
}

using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// The framework's ad placements. The game preloads the table but reads none of its
    /// rows, so Parse only reads the file.
    /// </summary>
    public static class TDAdPlacementTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "AdPlacement");

        public static TDTableMetaData metaData
        {
            get { return m_MetaData; }
        }

        public static void Parse(byte[] fileData)
        {
            DataStreamReader dataR = new DataStreamReader(fileData);
            Log.i(string.Format("Parse Success TDAdPlacement, {0} rows", dataR.GetRowCount()));
        }
    }
}

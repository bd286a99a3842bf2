using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// The framework's steps of the tutorial guides. The game preloads the table but reads none
    /// of its rows, so Parse only reads the file.
    /// </summary>
    public static class TDGuideStepTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "GuideStep");

        public static TDTableMetaData metaData
        {
            get { return m_MetaData; }
        }

        public static void Parse(byte[] fileData)
        {
            DataStreamReader dataR = new DataStreamReader(fileData);
            Log.i(string.Format("Parse Success TDGuideStep, {0} rows", dataR.GetRowCount()));
        }
    }
}

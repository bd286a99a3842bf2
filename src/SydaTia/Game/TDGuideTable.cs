/*
 * Parse reads every Guide row into a list in file order. dataList hands out that same list, so it
 * is empty until Parse runs.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// The tutorial guides: what starts each one. GuideMgr runs them.
    /// </summary>
    public static class TDGuideTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "Guide");

        public static TDTableMetaData metaData
        {
            get { return m_MetaData; }
        }

        private static List<TDGuide> m_DataList = new List<TDGuide>();

        public static List<TDGuide> dataList
        {
            get { return m_DataList; }
        }

        public static void Parse(byte[] fileData)
        {
            // Clearing first lets a second Parse replace the rows. No row is checked for a
            // duplicate id, so every row of the file is kept.
            m_DataList.Clear();

            DataStreamReader dataR = new DataStreamReader(fileData);
            int rows = dataR.GetRowCount();
            // The head map lets the reader turn each file column into the code that ReadRow
            // switches on.
            int[] fieldIndex = dataR.GetFieldIndex(TDGuide.GetFieldHeadIndex());
            for (int i = 0; i < rows; i++)
            {
                TDGuide memberInstance = new TDGuide();
                memberInstance.ReadRow(dataR, fieldIndex);
                m_DataList.Add(memberInstance);
            }

            Log.i(string.Format("Parse Success TDGuide, {0} rows", rows));
        }
    }
}

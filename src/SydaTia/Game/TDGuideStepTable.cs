/*
 * Parse fills a list with every GuideStep row in file order, and GetNextStep searches that list
 * for a guide's next step. Until Parse has run, the list is empty and GetNextStep returns null.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// The steps of the tutorial guides: what each shows and what ends it.
    /// </summary>
    public static class TDGuideStepTable
    {
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "GuideStep");

        public static TDTableMetaData metaData
        {
            get { return m_MetaData; }
        }

        private static List<TDGuideStep> m_DataList = new List<TDGuideStep>();

        public static List<TDGuideStep> dataList
        {
            get { return m_DataList; }
        }

        public static void Parse(byte[] fileData)
        {
            // Clearing first makes a second Parse replace the rows instead of adding to them. Rows
            // are kept without any duplicate-id check.
            m_DataList.Clear();

            DataStreamReader dataR = new DataStreamReader(fileData);
            int rows = dataR.GetRowCount();
            int[] fieldIndex = dataR.GetFieldIndex(TDGuideStep.GetFieldHeadIndex());
            for (int i = 0; i < rows; i++)
            {
                TDGuideStep memberInstance = new TDGuideStep();
                memberInstance.ReadRow(dataR, fieldIndex);
                m_DataList.Add(memberInstance);
            }

            Log.i(string.Format("Parse Success TDGuideStep, {0} rows", rows));
        }

        /// <summary>
        /// The guide's first step after lastStep, or null when none is left.
        /// </summary>
        public static TDGuideStep GetNextStep(int guideId, int lastStep)
        {
            TDGuideStep next = null;
            foreach (TDGuideStep step in m_DataList)
            {
                // Keeps the lowest id above lastStep, so file order does not matter: with steps
                // 2001, 2002 and 2003, lastStep 2001 gives 2002 and lastStep 0 gives 2001.
                if (step.guideId == guideId && step.id > lastStep && (next == null || step.id < next.id))
                {
                    next = step;
                }
            }
            return next;
        }
    }
}

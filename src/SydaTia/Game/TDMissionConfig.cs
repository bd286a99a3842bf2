/*
 * Holds one MissionConfig row. GetFieldHeadIndex gives each known column name a code from 0 to 5.
 * The table parser passes that map to the reader's GetFieldIndex and hands the resulting array to
 * ReadRow, which stores each field of the current row in the member its code names.
 */
using System;
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// One mission row. Type is a MissionType name; Title and Description are language keys.
    /// </summary>
    public class TDMissionConfig
    {
        /// <summary>
        /// Columns a row lacks keep these defaults: 0 for the EInt fields and null for the strings.
        /// </summary>
        private EInt m_MissionID = 0;
        private string m_Type;
        private string m_Goal;
        private EInt m_Reward = 0;
        private string m_Title;
        private string m_Description;

        public TDMissionConfig()
        {
        }

        public void Reset()
        {
        }

        public int missionID { get { return m_MissionID; } }
        public string type { get { return m_Type; } }
        public string goal { get { return m_Goal; } }
        /// <summary>
        /// Diamonds paid when the mission is done.
        /// </summary>
        public int reward { get { return m_Reward; } }
        public string title { get { return m_Title; } }
        public string description { get { return m_Description; } }

        public void ReadRow(DataStreamReader dataR, int[] fieldIndex)
        {
            int col = 0;
            while (true)
            {
                // Gives a column position to index fieldIndex with, or -1, which ends the row's
                // loop.
                col = dataR.MoreFieldOnRow();
                if (col == -1)
                {
                    break;
                }

                // fieldIndex turns the column position into its code, so the file's column order
                // is free: a file whose first column is Goal has fieldIndex[0] equal to 2.
                switch (fieldIndex[col])
                {
                    //EInt       'MissionID'
                    case 0:
                        m_MissionID = dataR.ReadInt();
                        break;
                    //String       'Type'
                    case 1:
                        m_Type = dataR.ReadString();
                        break;
                    //String       'Goal'
                    case 2:
                        m_Goal = dataR.ReadString();
                        break;
                    //EInt       'Reward'
                    case 3:
                        m_Reward = dataR.ReadInt();
                        break;
                    //String       'Title'
                    case 4:
                        m_Title = dataR.ReadString();
                        break;
                    //String       'Description'
                    case 5:
                        m_Description = dataR.ReadString();
                        break;
                    default:
                        break;
                }
            }
        }

        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            // The codes must match the cases in ReadRow, so a new column needs an entry here and a
            // case there.
            Dictionary<string, int> dict = new Dictionary<string, int>(6);
            dict.Add("MissionID", 0);
            dict.Add("Type", 1);
            dict.Add("Goal", 2);
            dict.Add("Reward", 3);
            dict.Add("Title", 4);
            dict.Add("Description", 5);
            return dict;
        }
    }
}

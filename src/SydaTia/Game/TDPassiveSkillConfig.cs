/*
 * Holds one talent row, filled by ReadRow from a DataStreamReader. GetFieldHeadIndex pairs the six
 * column names with codes 0 to 5. ReadRow, given the per-column array built from that map, writes
 * each field of the row into the member its code names. skillCost stays the raw string, since
 * nothing here splits it.
 */
using System;
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// One talent row. skillName and skillDescription are language keys, skillType a TalentType
    /// name, skillCost the "Type,num|..." list with one entry per talent level.
    /// </summary>
    public class TDPassiveSkillConfig
    {
        /// <summary>
        /// A column missing from the row leaves its field at 0 or null.
        /// </summary>
        private EInt m_SkillID = 0;
        private string m_SkillName;
        private string m_SkillDescription;
        private string m_SkillType;
        private EInt m_SkillValue = 0;
        private string m_SkillCost;

        public TDPassiveSkillConfig()
        {
        }

        public void Reset()
        {
        }

        public int skillID { get { return m_SkillID; } }
        public string skillName { get { return m_SkillName; } }
        public string skillDescription { get { return m_SkillDescription; } }
        public string skillType { get { return m_SkillType; } }
        /// <summary>
        /// Bonus in percent per talent level.
        /// </summary>
        public int skillValue { get { return m_SkillValue; } }
        public string skillCost { get { return m_SkillCost; } }

        public void ReadRow(DataStreamReader dataR, int[] fieldIndex)
        {
            int col = 0;
            while (true)
            {
                // MoreFieldOnRow gives the column position of the row's next field, or -1 once
                // none is left, which ends the loop.
                col = dataR.MoreFieldOnRow();
                if (col == -1)
                {
                    break;
                }

                // The switch is on the code the head map gave the column's name, not on the
                // position, so columns may come in any order. Any other code reaches default, and
                // nothing is read into a field.
                switch (fieldIndex[col])
                {
                    //EInt       'SkillID'
                    case 0:
                        m_SkillID = dataR.ReadInt();
                        break;
                    //String       'SkillName'
                    case 1:
                        m_SkillName = dataR.ReadString();
                        break;
                    //String       'SkillDescription'
                    case 2:
                        m_SkillDescription = dataR.ReadString();
                        break;
                    //String       'SkillType'
                    case 3:
                        m_SkillType = dataR.ReadString();
                        break;
                    //EInt       'SkillValue'
                    case 4:
                        m_SkillValue = dataR.ReadInt();
                        break;
                    //String       'SkillCost'
                    case 5:
                        m_SkillCost = dataR.ReadString();
                        break;
                    default:
                        break;
                }
            }
        }

        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            // Keys must be the file's column names exactly, and each code must match a case in
            // ReadRow, so a new column needs both.
            Dictionary<string, int> dict = new Dictionary<string, int>(6);
            dict.Add("SkillID", 0);
            dict.Add("SkillName", 1);
            dict.Add("SkillDescription", 2);
            dict.Add("SkillType", 3);
            dict.Add("SkillValue", 4);
            dict.Add("SkillCost", 5);
            return dict;
        }
    }
}

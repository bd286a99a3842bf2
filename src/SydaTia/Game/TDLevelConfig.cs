/*
 * Holds one row of the level table: level number, exp threshold, offline-time cap, player HP and
 * attack, and level-up reward. ReadRow fills the fields from a DataStreamReader. GetFieldHeadIndex
 * supplies the numbers that ReadRow's switch cases match.
 */
using System;
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// One player level row.
    /// </summary>
    public class TDLevelConfig
    {
        /// <summary>
        /// Each field starts at 0, and ReadRow only assigns a field when its column appears on the
        /// row, so a missing column leaves that value at 0.
        /// </summary>
        private EInt m_Level = 0;
        private EInt m_UpgradeNeedExp = 0;
        private EInt m_OffineTime = 0;
        private EInt m_PlayerHP = 0;
        private EInt m_PlayerATK = 0;
        private EInt m_LevelUpReward = 0;

        public TDLevelConfig()
        {
        }

        public void Reset()
        {
        }

        public int level { get { return m_Level; } }
        /// <summary>
        /// Exp gathered in total from level 1 until this level is reached.
        /// </summary>
        public int upgradeNeedExp { get { return m_UpgradeNeedExp; } }
        /// <summary>
        /// Most seconds of absence the offline reward pays for.
        /// </summary>
        public int offineTime { get { return m_OffineTime; } }
        public int playerHP { get { return m_PlayerHP; } }
        public int playerATK { get { return m_PlayerATK; } }
        /// <summary>
        /// Seconds of total income the treasure box pays at this level.
        /// </summary>
        public int levelUpReward { get { return m_LevelUpReward; } }

        public void ReadRow(DataStreamReader dataR, int[] fieldIndex)
        {
            int col = 0;
            while (true)
            {
                // MoreFieldOnRow's result is used as an index into fieldIndex, and -1 ends the
                // row.
                col = dataR.MoreFieldOnRow();
                if (col == -1)
                {
                    break;
                }

                // fieldIndex maps a column position to a field number from GetFieldHeadIndex. A
                // number outside 0 to 5 hits default, so this method reads nothing for that
                // column.
                switch (fieldIndex[col])
                {
                    //EInt       'Level'
                    case 0:
                        m_Level = dataR.ReadInt();
                        break;
                    //EInt       'UpgradeNeedExp'
                    case 1:
                        m_UpgradeNeedExp = dataR.ReadInt();
                        break;
                    //EInt       'OffineTime'
                    case 2:
                        m_OffineTime = dataR.ReadInt();
                        break;
                    //EInt       'PlayerHP'
                    case 3:
                        m_PlayerHP = dataR.ReadInt();
                        break;
                    //EInt       'PlayerATK'
                    case 4:
                        m_PlayerATK = dataR.ReadInt();
                        break;
                    //EInt       'LevelUpReward'
                    case 5:
                        m_LevelUpReward = dataR.ReadInt();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// These numbers must match the case labels in ReadRow, so renaming a column or renumbering
        /// one means changing both places. Dictionary.Add throws if a name is added twice.
        /// </summary>
        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            Dictionary<string, int> dict = new Dictionary<string, int>(6);
            dict.Add("Level", 0);
            dict.Add("UpgradeNeedExp", 1);
            dict.Add("OffineTime", 2);
            dict.Add("PlayerHP", 3);
            dict.Add("PlayerATK", 4);
            dict.Add("LevelUpReward", 5);
            return dict;
        }
    }
}

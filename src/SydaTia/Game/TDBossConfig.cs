using System;
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// One boss row. The wheel and loot columns are '|'-separated lists that TDBossConfigTable
    /// splits.
    /// </summary>
    public class TDBossConfig
    {
        private EInt m_BossID = 0;
        private EInt m_BossPosition = 0;
        private EInt m_Hp = 0;
        private EInt m_Atk = 0;
        private EInt m_Time = 0;
        private EInt m_AtkPower = 0;
        private string m_UnlockCost;
        private EInt m_UnlockTime = 0;
        private string m_WheelTime;
        private EInt m_WheelRotateSpeed = 0;
        private string m_WheelContent;
        private string m_ContentCount;
        private string m_LootType;
        private string m_LootValue;

        public TDBossConfig()
        {
        }

        public void Reset()
        {
        }

        public int bossID { get { return m_BossID; } }
        /// <summary>
        /// The block id the boss stands after; it guards the next block.
        /// </summary>
        public int bossPosition { get { return m_BossPosition; } }
        public int hp { get { return m_Hp; } }
        public int atk { get { return m_Atk; } }
        /// <summary>
        /// Seconds the tap fight lasts.
        /// </summary>
        public int time { get { return m_Time; } }
        /// <summary>
        /// Damage of one player tap.
        /// </summary>
        public int atkPower { get { return m_AtkPower; } }
        public string unlockCost { get { return m_UnlockCost; } }
        public int unlockTime { get { return m_UnlockTime; } }
        public string wheelTime { get { return m_WheelTime; } }
        public int wheelRotateSpeed { get { return m_WheelRotateSpeed; } }
        public string wheelContent { get { return m_WheelContent; } }
        public string contentCount { get { return m_ContentCount; } }
        public string lootType { get { return m_LootType; } }
        public string lootValue { get { return m_LootValue; } }

        /// <summary>
        /// Fields arrive in file column order. fieldIndex maps each column position to a code
        /// from GetFieldHeadIndex; unknown columns are skipped.
        /// </summary>
        public void ReadRow(DataStreamReader dataR, int[] fieldIndex)
        {
            int col = 0;
            while (true)
            {
                col = dataR.MoreFieldOnRow();
                if (col == -1)
                {
                    break;
                }

                switch (fieldIndex[col])
                {
                    //EInt       'BossID'
                    case 0:
                        m_BossID = dataR.ReadInt();
                        break;
                    //EInt       'BossPosition'
                    case 1:
                        m_BossPosition = dataR.ReadInt();
                        break;
                    //EInt       'Hp'
                    case 2:
                        m_Hp = dataR.ReadInt();
                        break;
                    //EInt       'Atk'
                    case 3:
                        m_Atk = dataR.ReadInt();
                        break;
                    //EInt       'Time'
                    case 4:
                        m_Time = dataR.ReadInt();
                        break;
                    //EInt       'AtkPower'
                    case 5:
                        m_AtkPower = dataR.ReadInt();
                        break;
                    //String       'UnlockCost'
                    case 6:
                        m_UnlockCost = dataR.ReadString();
                        break;
                    //EInt       'UnlockTime'
                    case 7:
                        m_UnlockTime = dataR.ReadInt();
                        break;
                    //String       'WheelTime'
                    case 8:
                        m_WheelTime = dataR.ReadString();
                        break;
                    //EInt       'WheelRotateSpeed'
                    case 9:
                        m_WheelRotateSpeed = dataR.ReadInt();
                        break;
                    //String       'WheelContent'
                    case 10:
                        m_WheelContent = dataR.ReadString();
                        break;
                    //String       'ContentCount'
                    case 11:
                        m_ContentCount = dataR.ReadString();
                        break;
                    //String       'LootType'
                    case 12:
                        m_LootType = dataR.ReadString();
                        break;
                    //String       'LootValue'
                    case 13:
                        m_LootValue = dataR.ReadString();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Header names to the case codes of ReadRow.
        /// </summary>
        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            Dictionary<string, int> dict = new Dictionary<string, int>(14);
            dict.Add("BossID", 0);
            dict.Add("BossPosition", 1);
            dict.Add("Hp", 2);
            dict.Add("Atk", 3);
            dict.Add("Time", 4);
            dict.Add("AtkPower", 5);
            dict.Add("UnlockCost", 6);
            dict.Add("UnlockTime", 7);
            dict.Add("WheelTime", 8);
            dict.Add("WheelRotateSpeed", 9);
            dict.Add("WheelContent", 10);
            dict.Add("ContentCount", 11);
            dict.Add("LootType", 12);
            dict.Add("LootValue", 13);
            return dict;
        }
    }
}

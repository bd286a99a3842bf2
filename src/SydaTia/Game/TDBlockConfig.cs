/*
 * Holds one block configuration row: ids, type, level and ad-unlock requirements, and cost,
 * income, upgrade, experience and image values. Cost amounts are kept as text and turned into
 * BigInteger on demand by the three Get methods. Small counts are EInt fields read as ints.
 * GetFieldHeadIndex maps seventeen header names to codes 0 through 16, and ReadRow uses a
 * column-to-code array to store each field it reads into the matching member.
 */
using System;
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    public class TDBlockConfig
    {
        /// <summary>
        /// EInt fields take ints from ReadInt and give ints back through their getters; a field
        /// whose column never appears keeps its initial 0.
        /// </summary>
        private EInt m_BlockID = 0;
        /// <summary>
        /// String fields stay null when their column does not appear in the row.
        /// </summary>
        private string m_AreaID;
        private string m_BlockType;
        private string m_FellowID;
        private EInt m_RequireLevel = 0;
        private EInt m_UnlockADCost = 0;
        /// <summary>
        /// Cost text is parsed by GetUnlockCost, and the two upgrade cost strings by their own Get
        /// methods.
        /// </summary>
        private string m_UnlockCost;
        private string m_UpgradeBaseCost;
        private string m_UpgradeIncreaseCost;
        /// <summary>
        /// The income, element and experience strings are exposed only as raw text; nothing in this
        /// class parses them.
        /// </summary>
        private string m_IncomeBase;
        private string m_IncomeIncreaseNum;
        private EInt m_IncomeInterval = 0;
        private string m_UpgradeElement;
        private string m_ElementValue;
        private string m_BaseExp;
        private string m_IncreaseExp;
        private string m_CargoImage;

        public TDBlockConfig()
        {
        }

        public void Reset()
        {
        }

        /// <summary>
        /// Builds a new BigInteger from the stored text on every call; the result is not cached.
        /// </summary>
        public BigInteger GetUnlockCost()
        {
            return new BigInteger(unlockCost);
        }

        /// <summary>
        /// Same pattern as GetUnlockCost, using the UpgradeBaseCost column's text.
        /// </summary>
        public BigInteger GetUpgradeBaseCoinCost()
        {
            return new BigInteger(upgradeBaseCost);
        }

        /// <summary>
        /// Same pattern, using the UpgradeIncreaseCost column's text.
        /// </summary>
        public BigInteger GetUpgradeDeltaCoinCost()
        {
            return new BigInteger(upgradeIncreaseCost);
        }

        /// <summary>
        /// Each getter returns its field unchanged. The int getters rely on EInt converting to int.
        /// </summary>
        public int blockID { get { return m_BlockID; } }
        public string areaID { get { return m_AreaID; } }
        public string blockType { get { return m_BlockType; } }
        public string fellowID { get { return m_FellowID; } }
        public int requireLevel { get { return m_RequireLevel; } }
        public int unlockADCost { get { return m_UnlockADCost; } }
        public string unlockCost { get { return m_UnlockCost; } }
        public string upgradeBaseCost { get { return m_UpgradeBaseCost; } }
        public string upgradeIncreaseCost { get { return m_UpgradeIncreaseCost; } }
        public string incomeBase { get { return m_IncomeBase; } }
        public string incomeIncreaseNum { get { return m_IncomeIncreaseNum; } }
        public int incomeInterval { get { return m_IncomeInterval; } }
        public string upgradeElement { get { return m_UpgradeElement; } }
        public string elementValue { get { return m_ElementValue; } }
        public string baseExp { get { return m_BaseExp; } }
        public string increaseExp { get { return m_IncreaseExp; } }
        public string cargoImage { get { return m_CargoImage; } }

        /// <summary>
        /// Fields arrive in file column order, not code order. fieldIndex maps each column position
        /// to a code from GetFieldHeadIndex.
        /// </summary>
        public void ReadRow(DataStreamReader dataR, int[] fieldIndex)
        {

            int col = 0;
            while (true)
            {
                // The reader returns the position of the next column on the row, or -1 once the
                // row has no more fields, which ends the loop.
                col = dataR.MoreFieldOnRow();
                if (col == -1)
                {
                    break;
                }

                // Example: if the file's third column is headed UnlockCost, fieldIndex[2] is 6 and
                // that cell goes into m_UnlockCost. A code outside 0 to 16 falls to default and is
                // ignored.
                switch (fieldIndex[col])
                {
                    //EInt       'BlockID'
                    case 0:
                        // Only the columns mapped to codes 0, 4, 5 and 11 go through ReadInt;
                        // every other case uses ReadString.
                        m_BlockID = dataR.ReadInt();
                        break;
                    //String       'AreaID'
                    case 1:
                        m_AreaID = dataR.ReadString();
                        break;
                    //String       'BlockType'
                    case 2:
                        m_BlockType = dataR.ReadString();
                        break;
                    //String       'FellowID'
                    case 3:
                        m_FellowID = dataR.ReadString();
                        break;
                    //EInt       'RequireLevel'
                    case 4:
                        m_RequireLevel = dataR.ReadInt();
                        break;
                    //EInt       'UnlockADCost'
                    case 5:
                        m_UnlockADCost = dataR.ReadInt();
                        break;
                    //String       'UnlockCost'
                    case 6:
                        m_UnlockCost = dataR.ReadString();
                        break;
                    //String       'UpgradeBaseCost'
                    case 7:
                        m_UpgradeBaseCost = dataR.ReadString();
                        break;
                    //String       'UpgradeIncreaseCost'
                    case 8:
                        m_UpgradeIncreaseCost = dataR.ReadString();
                        break;
                    //String       'IncomeBase'
                    case 9:
                        m_IncomeBase = dataR.ReadString();
                        break;
                    //String       'IncomeIncreaseNum'
                    case 10:
                        m_IncomeIncreaseNum = dataR.ReadString();
                        break;
                    //EInt       'IncomeInterval'
                    case 11:
                        m_IncomeInterval = dataR.ReadInt();
                        break;
                    //String       'UpgradeElement'
                    case 12:
                        m_UpgradeElement = dataR.ReadString();
                        break;
                    //String       'ElementValue'
                    case 13:
                        m_ElementValue = dataR.ReadString();
                        break;
                    //String       'BaseExp'
                    case 14:
                        m_BaseExp = dataR.ReadString();
                        break;
                    //String       'IncreaseExp'
                    case 15:
                        m_IncreaseExp = dataR.ReadString();
                        break;
                    //String       'CargoImage'
                    case 16:
                        m_CargoImage = dataR.ReadString();
                        break;
                    default:
                        break;
                }
            }
        }
        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            // A capacity of 17 matches the header count. Add throws on a duplicate name, so each
            // header can be registered only once.
            Dictionary<string, int> dict = new Dictionary<string, int>(17);
            //EInt       'BlockID'
            dict.Add("BlockID", 0);
            //String       'AreaID'
            dict.Add("AreaID", 1);
            //String       'BlockType'
            dict.Add("BlockType", 2);
            //String       'FellowID'
            dict.Add("FellowID", 3);
            //EInt       'RequireLevel'
            dict.Add("RequireLevel", 4);
            //EInt       'UnlockADCost'
            dict.Add("UnlockADCost", 5);
            //String       'UnlockCost'
            dict.Add("UnlockCost", 6);
            //String       'UpgradeBaseCost'
            dict.Add("UpgradeBaseCost", 7);
            //String       'UpgradeIncreaseCost'
            dict.Add("UpgradeIncreaseCost", 8);
            //String       'IncomeBase'
            dict.Add("IncomeBase", 9);
            //String       'IncomeIncreaseNum'
            dict.Add("IncomeIncreaseNum", 10);
            //EInt       'IncomeInterval'
            dict.Add("IncomeInterval", 11);
            //String       'UpgradeElement'
            dict.Add("UpgradeElement", 12);
            //String       'ElementValue'
            dict.Add("ElementValue", 13);
            //String       'BaseExp'
            dict.Add("BaseExp", 14);
            //String       'IncreaseExp'
            dict.Add("IncreaseExp", 15);
            //String       'CargoImage'
            dict.Add("CargoImage", 16);
            // These codes must stay in step with the case labels in ReadRow. Renumbering only one
            // side sends values into the wrong members.
            return dict;
        }
    }
}

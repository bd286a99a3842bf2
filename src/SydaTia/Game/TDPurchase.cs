using System;
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// One store item: "p1" to "p6" are the diamond packs, "p7" the income talent.
    /// </summary>
    public class TDPurchase
    {
        private string m_Id;
        private string m_ProductId;
        private EInt m_Price = 0;
        private EInt m_ItemNum = 0;

        /// <summary>
        /// The store's own price text; empty until a store gives one, so the price is shown
        /// instead.
        /// </summary>
        public string localPriceString;

        public TDPurchase()
        {
        }

        public void Reset()
        {
        }

        public string id { get { return m_Id; } }
        /// <summary>
        /// The product's id in the app store.
        /// </summary>
        public string productId { get { return m_ProductId; } }
        /// <summary>
        /// Price in cents.
        /// </summary>
        public int price { get { return m_Price; } }
        /// <summary>
        /// Diamonds the item grants.
        /// </summary>
        public int itemNum { get { return m_ItemNum; } }

        public void ReadRow(DataStreamReader dataR, int[] filedIndex)
        {
            int filedMask = 0;
            while (true)
            {
                filedMask = dataR.MoreFieldOnRow();
                if (filedMask == -1)
                {
                    break;
                }

                switch (filedIndex[filedMask])
                {
                    //String       'Id'
                    case 0:
                        m_Id = dataR.ReadString();
                        break;
                    //String       'ProductId'
                    case 1:
                        m_ProductId = dataR.ReadString();
                        break;
                    //EInt       'Price'
                    case 2:
                        m_Price = dataR.ReadInt();
                        break;
                    //EInt       'ItemNum'
                    case 3:
                        m_ItemNum = dataR.ReadInt();
                        break;
                    default:
                        break;
                }
            }
        }

        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            Dictionary<string, int> dict = new Dictionary<string, int>(4);
            dict.Add("Id", 0);
            dict.Add("ProductId", 1);
            dict.Add("Price", 2);
            dict.Add("ItemNum", 3);
            return dict;
        }
    }
}

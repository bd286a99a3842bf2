/*
 * One diamond pack in the shop. On Start it fills its price and diamond count from purchase table
 * entry "p" + m_ItemId and wires the buy button to start that purchase.
 */
using UnityEngine;
using Ixberex;
using SydaTia.Game;
using UnityEngine.UI;
using UnityEngine.Events;

namespace SydaTia.Game
{
    public class ShopItem : EventObj
    {
        [SerializeField]
        private Text m_DiamondText;
        [SerializeField]
        private Text m_DiamondNumText;
        [SerializeField]
        private Image m_IconImage;
        [SerializeField]
        private Button m_BuyBtn;
        [SerializeField]
        private Text m_MoneyText;

        /// <summary>
        /// 1-based and set in the inspector; item 2 reads and buys entry "p2".
        /// </summary>
        [SerializeField]
        private int m_ItemId = -1;

        private void Start()
        {
            Init();
        }

        private void Init()
        {
            // Passes m_ItemId - 1 and GetKeyInPurchaseData adds 1 back, so both lookups use "p" +
            // m_ItemId, the same key the buy button purchases.
            m_MoneyText.text = GetPrice(m_ItemId - 1);
            m_DiamondNumText.text = GetDiamondNum(m_ItemId - 1).ToString();
            m_BuyBtn.onClick.AddListener(() =>
            {
                AudioMgr.S.PlaySoundShoot(TDConstTable.QueryString<ConstType>(ConstType.SOUND_BUTTONCLICK));
                Log.i(" Buy diamond " + string.Format("p{0}", m_ItemId));
                PurchaseMgr.S.DoPurchase(TDPurchaseTable.GetData(string.Format("p{0}", m_ItemId)));
            });
        }

        protected override void SetInterestEvent()
        {
            
        }

        public override void HandleEvent(int eventId, params object[] param)
        {
            
        }

        string GetPrice(int index)
        {
            string key = GetKeyInPurchaseData(index);

            TDPurchase tdPurchase = TDPurchaseTable.GetData(key);
            // A non-empty localized price string wins. Otherwise price is read as cents, e.g. 199
            // shows as "$1.99" and 200 as "$2".
            if (!string.IsNullOrEmpty(tdPurchase.localPriceString))
            {
                return tdPurchase.localPriceString;
            }

            return "$" + (tdPurchase.price / 100f);
        }

        int GetDiamondNum(int index)
        {
            string key = GetKeyInPurchaseData(index);
            TDPurchase tdPurchase = TDPurchaseTable.GetData(key);

            return tdPurchase.itemNum;
        }

        string GetKeyInPurchaseData(int index)
        {
            return "p" + (index + 1);
        }
    }
}

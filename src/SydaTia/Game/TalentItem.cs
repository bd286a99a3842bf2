/*
 * Shows one talent upgrade card, chosen by m_TalentId, by pairing its TDPassiveSkillConfigTable
 * row with the saved level from GameDataMgr. Start loads both and fills in the level, description,
 * price and progress bar. The buy button does one of two things: for RMB-priced levels it starts
 * purchase "p7", and for diamond-priced levels it spends diamonds and upgrades on the spot. Unless
 * the level is capped, every click then recalculates block upgrade costs. Diamond-change and
 * talent-upgrade events keep the button and level display up to date.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class TalentItem : EventObj
	{
        [SerializeField]
        private Text m_LevelText;
        [SerializeField]
        private Text m_LevelNumText;
        [SerializeField]
        private Image m_IconImage;
        [SerializeField]
        private Text m_DescriptionText;
        [SerializeField]
        private Button m_BuyBtn;
        [SerializeField]
        private Text m_MoneyText;
        [SerializeField]
        private Image m_ProgressBar;

        /// <summary>
        /// Both lookups in Init use this key: one for the config row and one for the save entry.
        /// </summary>
        [SerializeField]
        private int m_TalentId = -1;

        private TDPassiveSkillConfigTable.TalentItemData m_TalentItemConfigData;
        private TalentData.TalentItemData m_TalentSaveData;

        private void Start()
        {
            Init();
        }

        private void Init()
        {
            m_TalentItemConfigData = TDPassiveSkillConfigTable.GetTalentItemData(m_TalentId);
            m_TalentSaveData = TSingleton<GameDataMgr>.S.GetTalentData().GetTalentData(m_TalentId);
            m_LevelText.text = TDLanguageTable.Get("Passive_LevelTitle") + ":";
            RefreshLevelText();
            // The saved level is zero-based, so the effect shown is skillValue × (level + 1). For
            // example, a skillValue of 5 at saved level 2 fills the description's placeholder with
            // 15.
            m_DescriptionText.text = string.Format(TDLanguageTable.Get(m_TalentItemConfigData.description), m_TalentItemConfigData.skillValue * (m_TalentSaveData.level + 1));
            RefreshBuyBtn();
            RefreshProgressBar();

            m_BuyBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<AudioMgr>.S.PlaySoundShoot(TDConstTable.QueryString<ConstType>(ConstType.SOUND_BUTTONCLICK, string.Empty));
                int level = m_TalentSaveData.level;
                // costList is indexed before the cap check, so it needs an entry for the current
                // level, including level 9.
                TDPassiveSkillConfigTable.UpgradeTalentCost cost = m_TalentItemConfigData.costList[level];
                // Level 9 is the top. The card then displays 10, and RefreshProgressBar fills
                // completely at 9/9.
                if (level >= 9)
                {
                    return;
                }
                else if (cost.costType == TDPassiveSkillConfigTable.CostType.RMB)
                {
                    // On this path the card neither changes the level nor refreshes its own
                    // display. In the shown code, the level display only updates through the
                    // OnTalentUpgraded handler.
                    Log.i(" Buy all income skill ");
                    PurchaseMgr s = TMonoSingleton<PurchaseMgr>.S;
                    TDPurchase data = TDPurchaseTable.GetData("p7");
                    s.DoPurchase(data);
                }
                else if (cost.costType == TDPassiveSkillConfigTable.CostType.Diamond)
                {
                    int diamondNum = TSingleton<GameDataMgr>.S.GetPlayerInfoData().GetDiamondNum();
                    // A balance equal to the cost is enough. For example, 120 diamonds against a
                    // cost of 100 upgrades the talent and leaves 20, because AddDiamondNum is
                    // given the negative cost.
                    if (diamondNum >= cost.num)
                    {
                        TMonoSingleton<AudioMgr>.S.PlaySoundShoot(TDConstTable.QueryString<ConstType>(ConstType.SOUND_BUTTONCLICK, string.Empty));
                        TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddDiamondNum(-cost.num);
                        m_TalentSaveData.OnUpgrade();
                        RefreshLevelText();
                        m_DescriptionText.text = string.Format(TDLanguageTable.Get(m_TalentItemConfigData.description), m_TalentItemConfigData.skillValue * (m_TalentSaveData.level + 1));
                        RefreshBuyBtn();
                        RefreshProgressBar();
                    }
                    else
                    {
                        Log.i("Diamond not enough");
                    }
                }
                // This runs after the RMB path, a diamond upgrade and a diamond shortfall alike.
                // Only the level-9 early return skips it.
                TSingleton<GameDataMgr>.S.GetBlockData().RefreshAllBlockItemUpgradeCost();
            });
        }

        protected override void SetInterestEvent()
        {
            // OnAddDiamondNum keeps the button state in step with the balance. OnTalentUpgraded
            // covers level changes made outside this card.
            m_InteresetEvents = new int[2]{(int)EventID.OnAddDiamondNum, (int)EventID.OnTalentUpgraded};
        }

        public override void HandleEvent(int eventId, params object[] param)
        {
            switch ((EventID)eventId)
            {
                case EventID.OnAddDiamondNum:
                    RefreshBuyBtn();
                    break;
                case EventID.OnTalentUpgraded:
                    int talentId = (int)param[0];
                    // Only the card whose id is 1 reacts to an upgrade with its own id. The
                    // description and buy button are not refreshed here.
                    if (m_TalentId == talentId && m_TalentId == 1)
                    {
                        RefreshLevelText();
                        RefreshProgressBar();
                    }
                    break;
            }
        }

        private void RefreshLevelText()
        {
            m_LevelNumText.text = (m_TalentSaveData.level + 1).ToString();
        }

        private void RefreshProgressBar()
        {
            // The cast forces float division. For example, level 3 gives about 0.333, and level 9
            // gives 1.
            m_ProgressBar.fillAmount = (float)m_TalentSaveData.level / 9;
        }

        private void RefreshBuyBtn()
        {
            int diamondNum = TSingleton<GameDataMgr>.S.GetPlayerInfoData().GetDiamondNum();
            int level = m_TalentSaveData.level;
            TDPassiveSkillConfigTable.UpgradeTalentCost cost = m_TalentItemConfigData.costList[level];
            // Only diamond costs enable or disable the button and grey it out. For an RMB cost the
            // button keeps whatever state it last had, and only the price text changes.
            if (cost.costType == TDPassiveSkillConfigTable.CostType.Diamond)
            {
                if (diamondNum >= cost.num)
                {
                    m_BuyBtn.enabled = true;
                    m_BuyBtn.GetComponent<Image>().color = Color.white;
                }
                else
                {
                    m_BuyBtn.enabled = false;
                    m_BuyBtn.GetComponent<Image>().color = Color.gray;
                }
                m_MoneyText.text = cost.num.ToString();
            }
            else if (cost.costType == TDPassiveSkillConfigTable.CostType.RMB)
            {
                m_MoneyText.text = GetPrice();
            }
        }

        private string GetPrice()
        {
            string purchaseId = "p7";
            TDPurchase data = TDPurchaseTable.GetData(purchaseId);

            // A localized store price takes priority. Otherwise, for example, a price of 499
            // displays as "$4.99".
            if (!string.IsNullOrEmpty(data.localPriceString))
            {
                return data.localPriceString;
            }
            else
            {
                return "$" + data.price / 100.0f;
            }
        }
    }
}

/*
 * Runs a reward box popup. On open, it gives a diamond box every fourth player level and a coin
 * box otherwise, rolls the amount and an ad multiplier, and fills the texts. The claim button pays
 * the base amount. A fully rewarded ad first sets the payout multiplier, then hides the panel.
 * Payment happens in OnPanelHideBegin when the reward trail effect calls back, and the panel
 * closes itself once its hide animation completes. Update enables the ad button only while an ad
 * is ready.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;
using SydaTia.Game;

public class TreasureBoxPanel : AbstractAnimPanel
{
	#region MyFields
	[SerializeField] private Text m_MoneyText;
    [SerializeField] private Text m_RateMoneyText;
    [SerializeField] private Text m_RateText;
    [SerializeField] private Button m_GetMoneyBtn;
    [SerializeField] private Button m_AdUpgradeButton;
    [SerializeField] private Text m_MoneyCountText;

    [SerializeField] private Image m_MoneyIcon1;
    [SerializeField] private Image m_MoneyIcon2;
    [SerializeField] private GameObject m_ParticalObj;
    [SerializeField] private Image m_BoxIcon;

    private bool m_IsBigTreasureBox = false;
    private BigInteger m_MoneyNum;
    private int m_DiamondNum;
    private int m_MoneyScale = 1;
    /// <summary>
    /// This is the multiplier actually paid. It starts at 1 and changes only in OnAdComplete, which
    /// copies m_MoneyScale into it after a rewarded ad.
    /// </summary>
    private int m_GetMoneyScale = 1;

    #endregion


    #region Method
    protected override void OnUIInit()
    {
        base.OnUIInit();
        Init();
    }

    private void Init()
    {
        m_GetMoneyBtn.onClick.AddListener(() =>
        {
            TMonoSingleton<AudioMgr>.S.PlaySound("Sound_LevelUp");
            HideSelfWithAnim();
        });
        m_AdUpgradeButton.onClick.AddListener(() =>
        {
            DataAnalysisMgr.S.CustomEvent("ClickAD", "TreasureBoxPanel");
            if (m_IsBigTreasureBox)
            {
                DataAnalysisMgr.S.CustomEvent("ABTest_event6", null);
            }
            else
            {
                DataAnalysisMgr.S.CustomEvent("ABTest_event4", null);
            }
            // If no ad is ready, the click only sends the analytics events, and Update keeps the
            // button disabled in that state.
            if (TSingleton<AdsMgrExtend>.S.AdsIsReadyByName())
            {
                TMonoSingleton<AudioMgr>.S.PlaySound("Sound_LevelUp");
                AdDisplayer
                    .Builder()
                    .SetForceShow(true)
                    .SetOnAdShowResultCallback(OnAdComplete)
                    .SetPlacementID("MainReward")
                    .Show("Treasurebox ad");
            }
        });
    }

    protected override void OnPanelOpen(params object[] args)
    {
        base.OnPanelOpen(args);
        DataAnalysisMgr.S.CustomEvent("ABTest_event1");
        int level = TSingleton<GameDataMgr>.S.GetPlayerInfoData().level;
        // Levels 4, 8 and 12 give the big box. Level 0 also counts, since 0 % 4 is 0.
        m_IsBigTreasureBox = level % 4 == 0;
        
        this.OpenDependPanel(EngineUI.MaskPanel);
        if (m_IsBigTreasureBox)
        {
            DataAnalysisMgr.S.CustomEvent("ABTest_event5");
            m_MoneyIcon1.sprite = TSingleton<SpriteLoader>.S.GetSpriteByName("Diamond_blue");
            m_MoneyIcon2.sprite = TSingleton<SpriteLoader>.S.GetSpriteByName("game_gold_icon3");
            m_BoxIcon.sprite = TSingleton<SpriteLoader>.S.GetSpriteByName("xiangzi_2");
            int bonus = level / 4;
            // Integer Random.Range excludes the max. At level 8 the bonus is 2, so the roll is 7
            // to 11 diamonds. The big box's ad multiplier is fixed at 3.
            m_DiamondNum = Random.Range(5 + bonus, 10 + bonus);
            m_MoneyScale = 3;
        }
        else
        {
            DataAnalysisMgr.S.CustomEvent("ABTest_event3");
            m_MoneyIcon1.sprite = TSingleton<SpriteLoader>.S.GetSpriteByName("ui_money_gray");
            m_MoneyIcon2.sprite = TSingleton<SpriteLoader>.S.GetSpriteByName("game_Gold_icon_1");
            m_BoxIcon.sprite = TSingleton<SpriteLoader>.S.GetSpriteByName("xiangzi_1");

            BigInteger coinSpeed = TSingleton<GameDataMgr>.S.GetBlockData().GetTotalCoinIncreaseSpeed();
            int rewardMoneyCount = TDLevelConfigTable.GetPlayerLevelUpReward(TSingleton<GameDataMgr>.S.GetPlayerInfoData().level);
            // Base coins are the total coin speed times the level's reward count; for example, a
            // speed of 50 and a count of 10 give 500.
            m_MoneyNum = coinSpeed * rewardMoneyCount;
            // The ad multiplier is 3 to 8, since the upper bound is exclusive.
            m_MoneyScale = Random.Range(3, 9);
        }

		UpdateUI();

        // Child particles take the panel's sorting order so they draw at the panel's layer.
        ParticleSystem[] particleSystems = m_ParticalObj.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem p in particleSystems)
        {
            p.GetComponent<Renderer>().sortingOrder = this.m_SortingOrder;
        }
    }



    protected override void OnPanelShowComplete()
    {
        base.OnPanelShowComplete();
    }

    void ShowEffect()
    {
        
    }

    protected override void OnPanelHideComplete()
    {
        base.OnPanelHideComplete();
        // The claim button and a rewarded ad both hide the panel, so both end by closing it here.
        CloseSelfPanel();
    }

    void UpdateUI()
    {
        if (m_IsBigTreasureBox)
        {
            // Diamonds show as plain integers, while coins are BigInteger amounts formatted by
            // FormatBigMoney. Both branches show the base amount, the multiplier and the
            // multiplied total.
            m_MoneyText.text = string.Empty + m_DiamondNum;
            m_RateText.text = "x" + m_MoneyScale.ToString();
            m_RateMoneyText.text = "+" + m_DiamondNum * m_MoneyScale;
            m_MoneyCountText.text = "+" + m_DiamondNum;
        }
        else
        {
            m_MoneyText.text = StringHelper.FormatBigMoney(m_MoneyNum);
            m_RateText.text = "x" + m_MoneyScale.ToString();
            m_RateMoneyText.text = "+" + StringHelper.FormatBigMoney(m_MoneyNum * m_MoneyScale);
            m_MoneyCountText.text = "+" + StringHelper.FormatBigMoney(m_MoneyNum);
        }
        
    }

    void OnAdComplete(bool isShowSuccess, bool isRewardSuccess, bool isClick, string rewardId)
    {
        // A failed or unrewarded ad leaves the panel open and the multiplier unchanged, so the
        // base amount can still be claimed.
        if (isShowSuccess && isRewardSuccess)
        {
            m_GetMoneyScale = m_MoneyScale;
            HideSelfWithAnim();
        }    
    }

    protected override void OnPanelHideBegin()
    {
        base.OnPanelHideBegin();
        if (m_IsBigTreasureBox)
        {
            TMonoSingleton<EffectMgr>.S.ShowRewardTrailEffect("DiamondEffect", transform.position, TMonoSingleton<EffectMgr>.S.diamondPos, () =>
            {
                // Currency is added only when the trail effect calls back, as base amount times
                // m_GetMoneyScale; for example, 8 diamonds times 3 gives 24 after an ad.
                TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddDiamondNum(m_GetMoneyScale * m_DiamondNum);
                Log.i("diamond effect");
            });
        }
        else
        {
            TMonoSingleton<EffectMgr>.S.ShowRewardTrailEffect("MoneyEffect", transform.position, TMonoSingleton<EffectMgr>.S.moneyPos, () =>
            {
                TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddCoinNum(m_GetMoneyScale * m_MoneyNum);
                Log.i("money effect");
            });
        }
    }

	// Update is called once per frame
	void Update ()
    {
		// Writes only when the ready state flips. When an ad becomes ready, the button is enabled
		// and the rate text shows the multiplied amount again. When no ad is ready, the button is
		// disabled and the rate text shows the loading message.
		if (TSingleton<AdsMgrExtend>.S.AdsIsReadyByName())
        {
            if (!m_AdUpgradeButton.interactable)
            {
                m_AdUpgradeButton.interactable = true;
                m_RateMoneyText.text = m_IsBigTreasureBox
                    ? "+" + m_DiamondNum * m_MoneyScale
                    : "+" + StringHelper.FormatBigMoney(m_MoneyNum * m_MoneyScale);
            }
        }
        else
        {
            if (m_AdUpgradeButton.interactable)
            {
                m_AdUpgradeButton.interactable = false;
                m_RateMoneyText.text = TDLanguageTable.Get("Common_LoadingAD");
            }
        }
	}

    #endregion
}

/*
 * Presents the offline-earnings popup and pays the coins when it closes. OnUIInit wires the
 * buttons, while OnPanelOpen takes the raw reward and experience from args, scales the reward by
 * the configured offline ratio, rolls a random ad multiplier and fills the texts. Update keeps the
 * ad button and its label in step with ad availability. Every way of closing runs the hide
 * animation, and OnPanelHideBegin pays m_OffLineReward times m_GetRate when the coin trail effect
 * finishes, so only a completed rewarded ad raises the payout above the base amount.
 */
using UnityEngine;
using Ixberex;
using SydaTia.Game;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class OfflineRewardPanel : AbstractAnimPanel
{
#region Inspector properties

    /// <summary>
    /// 标题
    /// </summary>
    [SerializeField] private Text m_TitleText;

    /// <summary>
    /// 广告金额
    /// </summary>
    [SerializeField] private Text m_RateMoneyText;

    /// <summary>
    /// 原始金额
    /// </summary>
    [SerializeField] private Text m_MoneyText;

    /// <summary>
    /// 离线收益
    /// </summary>
    [SerializeField] private Text m_OfflineMoneyText;

    /// <summary>
    /// 倍率
    /// </summary>
    [SerializeField] private Text m_RateText;

    /// <summary>
    /// 广告按钮
    /// </summary>
    [SerializeField] private Button m_AdRateBtn;

    /// <summary>
    /// 带走按钮
    /// </summary>
    [SerializeField] private Button m_GetMoneyBtn;

    [SerializeField] private Button m_CloseBtn;

    [SerializeField] private Text m_GetMoneyText;
    [SerializeField] private Text m_ExpText;
    [SerializeField] private GameObject m_ExpObj;
    [SerializeField] private RectTransform m_Bg;
    [SerializeField] private Transform m_Bottom;

#endregion

#region Panel logic

    private BigInteger m_OffLineReward; //离线收益数值
    private int m_Rate = 1;//离线收益倍率
    /// <summary>
    /// Multiplier actually paid: 1 by default, and set to m_Rate only by a fully rewarded ad.
    /// </summary>
    private int m_GetRate = 1;//实际领取倍率
    private int m_GetExp;
    protected override void OnUIInit()
    {
        base.OnUIInit();

        m_OffLineReward = new BigInteger(0);

        Init();
    }

    private void Init()
    {
        m_AdRateBtn.onClick.AddListener(() =>
        {
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("ClickAD", "OfflinePanel");

            // The ad is shown only if one is ready; otherwise the click just logs the analytics
            // event.
            if (TSingleton<AdsMgrExtend>.S.AdsIsReadyByName())
            {
                TMonoSingleton<AudioMgr>.S.PlaySound("Sound_LevelUp");
                AdDisplayer.Builder()
                    .SetForceShow(true)
                    .SetOnAdShowResultCallback(OnAdComplete)
                    .SetPlacementID("MainReward")
                    .Show("offline");
            }
        });

        m_GetMoneyBtn.onClick.AddListener(() =>
        {
            TMonoSingleton<AudioMgr>.S.PlaySound("Sound_LevelUp");
            HideSelfWithAnim();
        });

        m_CloseBtn.onClick.AddListener(() =>
        {
            HideSelfWithAnim();
        });
    }

    protected override void OnPanelOpen(params object[] args)
    {
        base.OnPanelOpen(args);

        this.OpenDependPanel(EngineUI.MaskPanel);

        // args[0] is expected to be a BigInteger and args[1] a boxed int, so at least two args
        // must be passed. A missing reward leaves m_OffLineReward at its earlier value, which
        // starts at 0.
        BigInteger rawReward = args[0] as BigInteger;
        if(rawReward != null)
        {
            // The ratio is turned into a whole percentage before multiplying. With a ratio of 0.5,
            // (1 + 0.5) * 100 = 150, so a raw 1000 becomes 1000 * 150 / 100 = 1500, and fractions
            // below one percent are dropped by the int cast.
            m_OffLineReward = rawReward * (int)((1 + TSingleton<GameConfig>.S.GetOfflineRatio()) * 100) / 100;
        }
        if(args[1] != null)
        {
            int exp = (int)args[1];
            // Integer division drops the remainder, so if the rate were 10, an exp of 95 would
            // give 9.
            m_GetExp = exp / Define.OFFLINE_EXP_RATE;
            m_ExpText.text = m_GetExp.ToString();
        }
        // Integer Random.Range excludes the upper bound, so the offered multiplier is 2 to 6.
        m_Rate = Random.Range(2, 7);
        m_ExpObj.SetActive(false);
        InitUI();
    }

    private void InitUI()
    {
        m_TitleText.text = "老板,欢迎归来";
        m_RateText.text = "x" + m_Rate;
        m_RateMoneyText.text = StringHelper.FormatBigMoney(m_OffLineReward * m_Rate);
        m_MoneyText.text = StringHelper.FormatBigMoney(m_OffLineReward); 
        m_OfflineMoneyText.text = StringHelper.FormatBigMoney(m_OffLineReward);
        m_GetMoneyText.text = "+" + StringHelper.FormatBigMoney(m_OffLineReward); 
    }

    private void OnAdComplete(bool isShowSuccess, bool isRewardSuccess, bool isClick,string rewardId)
    {
        if (isShowSuccess && isRewardSuccess)
        {
            m_GetRate = m_Rate;
            HideSelfWithAnim();
        }

    }

    protected override void OnPanelHideBegin()
    {
        base.OnPanelHideBegin();

        // Coins are credited in the effect's completion callback, using the m_GetRate value at
        // that moment.
        TMonoSingleton<EffectMgr>.S.ShowRewardTrailEffect("MoneyEffect",
            transform.position, TMonoSingleton<EffectMgr>.S.moneyPos,
            () =>
            {
                TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddCoinNum(m_OffLineReward * m_GetRate);
                Log.i("money effect");
            });
    }

    protected override void OnPanelHideComplete()
    {
        base.OnPanelHideComplete();
        CloseSelfPanel();
    }

    private void Update()
    {
        // Changes happen only when ad readiness flips, so the label and font size are not
        // rewritten every frame. While no ad is ready, the loading text replaces the amount.
        if (TSingleton<AdsMgrExtend>.S.AdsIsReadyByName())
        {
            if (!m_AdRateBtn.interactable)
            {
                //设置按钮可以点击
                m_AdRateBtn.interactable = true;
                //设置广告价格显示
                m_RateMoneyText.text = StringHelper.FormatBigMoney(m_OffLineReward * m_Rate);
                m_RateMoneyText.fontSize = 48;
            }
        }
        else
        {
            if (m_AdRateBtn.interactable)
            {
                //设置按钮不可点击
                m_AdRateBtn.interactable = false;
                m_RateMoneyText.text = TDLanguageTable.Get("Common_LoadingAD");
                m_RateMoneyText.fontSize = 30;
            }
        }
    }

#endregion
}

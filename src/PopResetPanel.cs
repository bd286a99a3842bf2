/*
 * Drives the block evolve popup, which offers to raise a block's star level in return for watching
 * a rewarded ad. OnPanelOpen reads the block data from args, fills the current and next-level
 * income and per-second figures, and shows icons and income percentages for both levels. The
 * buttons stay disabled until OnPanelShowComplete starts the highlight effect. A fully rewarded ad
 * sets m_CanReset and hides the panel, and when hiding completes the callback given to
 * RegisterCloseEvent is called with 0 only if m_CanReset is set. Update tracks ad readiness on the
 * reset button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Ixberex;
using Spine.Unity;
using DG.Tweening;
using SydaTia.Game;

public class PopResetPanel : AbstractAnimPanel
{
#region Inspector properties

    [SerializeField] private Button m_ResetBtn;
    [SerializeField] private Button m_DiamondResetBtn;
    [SerializeField] private Text m_DiamondBtnText;
    [SerializeField] private Text m_DescribeText;
    [SerializeField] private Text m_TitleText;
    [SerializeField] private Text m_IcomeDesText;
    [SerializeField] private Image m_OldBuildIcon;
    [SerializeField] private Image m_NewBuildIcon;
    [SerializeField] private Text m_OldIncomeText;
    [SerializeField] private Text m_NewIncomeText;
    [SerializeField] private Image m_OldStarImg;
    [SerializeField] private Image m_NewStarImg;
    [SerializeField] private SkeletonGraphic[] m_Spines;
    [SerializeField] private RectTransform[] m_PropertyBGs;
    [SerializeField] private Text m_DiamondText;
    [SerializeField] private Image m_Bg;
    [SerializeField] private GameObject m_DiamondObj;
    [SerializeField] private GameObject m_ABTestObj;
    [SerializeField] private GameObject m_OldObj;
    [SerializeField] private Text m_CargoTitleText;
    [SerializeField] private Text m_CurCargoValueText;
    [SerializeField] private Text m_CargoValueAddText;
    [SerializeField] private Text m_PersecTitleText;
    [SerializeField] private Text m_CurPersecText;
    [SerializeField] private Text m_PersecAddText;
    [SerializeField] private Text m_ResetText;
#endregion

#region Panel logic

    /// <summary>
    /// Set by RegisterCloseEvent, which must be called before the panel hides for the reset to
    /// reach the caller.
    /// </summary>
    private System.Action<int> m_CloseAction;
    /// <summary>
    /// OnPanelOpen and InitUI dereference this, so args[0] must carry a BlockItemData.
    /// </summary>
    private BlockData.BlockItemData m_Data;
    /// <summary>
    /// True only after a fully rewarded ad during this opening. ResetUI clears it on each open.
    /// </summary>
    private bool m_CanReset = false;
    private int diamondCount;
    private int currentRatio = 1;
    private int nextRatio = 1;

    protected override void OnUIInit()
    {
        base.OnUIInit();

        Init();
    }

    protected override void OnPanelOpen(params object[] args)
    {
        base.OnPanelOpen(args);

        if(args != null && args[0] != null)
        {
            m_Data = args[0] as BlockData.BlockItemData;
        }
        this.OpenDependPanel(EngineUI.MaskPanel);
        ResetUI();
        m_ResetBtn.interactable = false;
        m_DiamondResetBtn.interactable = false;
        // The diamond amount shown is the 1-to-2 value for star level 1 and the 2-to-3 value for
        // any higher level.
        diamondCount = Define.DIAMOND_1TO2;
        if(m_Data.starLevel > 1)
        {
            diamondCount = Define.DIAMOND_2TO3;
        }
        m_DiamondText.text = "+" + diamondCount.ToString();
        m_DiamondResetBtn.gameObject.SetActive(false);
        m_DiamondObj.gameObject.SetActive(false);
        m_OldObj.SetActive(false);
        m_ABTestObj.SetActive(true);

        // All figures are taken at the maximum upgrade level, and incomeAdd is the income gained
        // from one more star level.
        int fellowCount = m_Data.GetFellowCount(Define.BLOCK_UPGRADE_LEVEL_MAX);
        BigInteger curIncome = m_Data.GetIncome(Define.BLOCK_UPGRADE_LEVEL_MAX, m_Data.starLevel);
        BigInteger incomeAdd = m_Data.GetIncome(Define.BLOCK_UPGRADE_LEVEL_MAX, m_Data.starLevel + 1) - m_Data.GetIncome(Define.BLOCK_UPGRADE_LEVEL_MAX, m_Data.starLevel);
        m_CargoTitleText.text = TDLanguageTable.Get("UpgradePanel_ValueText");
        m_CurCargoValueText.text =  StringHelper.FormatBigMoney(curIncome);
        m_CargoValueAddText.text = "+" + StringHelper.FormatBigMoney(incomeAdd);
        int interval = TDBlockConfigTable.GetIncomeInterval(m_Data.blockId);
        // The speed scale becomes an integer in tenths so BigInteger math can apply it. A scale of
        // 1.5 gives 15, and the later * ratio / 10 multiplies by 1.5; digits past the first
        // decimal are dropped.
        int ratio = (int)(TSingleton<GameConfig>.S.fellowMoveSpeedScaleInRemoteCofing * 10);
        m_PersecTitleText.text = TDLanguageTable.Get("UpgradePanel_MoneySecText");
        // Per-second income is fellow count times income, divided by the interval, then scaled.
        // For example, 3 fellows at 100 each with interval 2 and ratio 15 give 3 * 100 / 2 * 15 /
        // 10 = 225.
        m_CurPersecText.text = StringHelper.FormatBigMoney(fellowCount * curIncome / interval * ratio / 10) + "/s";
        m_PersecAddText.text = "+" + StringHelper.FormatBigMoney(fellowCount * incomeAdd / interval * ratio / 10) + "/s";
    }

    protected override void OnPanelShowComplete()
    {
        base.OnPanelShowComplete();

        ShowEffect();

        m_ResetBtn.interactable = true;
        m_DiamondResetBtn.interactable = true;
    }

    private void ShowEffect()
    {
        // Stops coroutines, kills tweens on each property background and resets its x to 0, so a
        // repeated call starts the yoyo from the same place.
        StopAllCoroutines();

        for (int i = 0; i < m_PropertyBGs.Length; i++)
        {
            m_PropertyBGs[i].DOKill();
            m_PropertyBGs[i].transform.localPosition = new Vector3(0, m_PropertyBGs[i].transform.localPosition.y, 0);
        }
        this.CallWithDelay(() =>
        {                    
            m_Spines[0].gameObject.SetActive(true);
            // The relative yoyo moves the first background by the offset and back again, for the
            // configured number of loops.
            m_PropertyBGs[0].transform.DOMoveX(Define.UPGRADE_PROPERTY_MOVE_OFFSET, Define.UPGRADE_PROPTERY_MOVE_TIME).SetLoops(Define.UPGRADE_PROPERTY_MOVE_LOOP, LoopType.Yoyo).SetRelative();
        });        
    }

    protected override void OnPanelHideComplete()
    {
        base.OnPanelHideComplete();

        // The callback receives 0 diamonds. Without an ad reward setting m_CanReset, the panel
        // just closes.
        if(m_CloseAction != null && m_CanReset)
        {
            diamondCount = 0;
            m_CloseAction(diamondCount);
        }
        CloseSelfPanel();
    }   

    private void Init()
    {
        m_ResetBtn.onClick.AddListener(() =>
        {
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("ClickAD", "ResetPanel");
            if (TSingleton<AdsMgrExtend>.S.AdsIsReadyByName())
            {
                AdDisplayer.Builder()
                    .SetForceShow(true)
                    .SetOnAdShowResultCallback(OnAdComplete)
                    .SetPlacementID("MainReward")
                    .Show("ResetPanel");
            }
        });

        m_DiamondResetBtn.onClick.AddListener(() =>
        {
            
        });
    }

    private void ResetUI()
    {
        m_CanReset = false;
        InitUI();
    }

    private void InitUI()
    {
        m_TitleText.text = TDLanguageTable.Get("EvolvePanel_Title");
        m_IcomeDesText.text = TDLanguageTable.Get("EvolvePanel_Content1");
        m_DescribeText.text = TDLanguageTable.Get("EvolvePanel_BtnText");

        // Star level 1 compares 1 with the 1-to-2 ratio, and level 2 compares the 1-to-2 ratio
        // with the 2-to-3 ratio. Any other level keeps the ratios from the previous opening.
        // Percentages are the ratio times 100, so a ratio of 2 shows 200%.
        if (m_Data.starLevel == 1)
        {
            currentRatio = 1;
            nextRatio = Define.BLOCK_STAR_INCOME_RATIO1TO2;
        }
        else if (m_Data.starLevel == 2)
        {
            currentRatio = Define.BLOCK_STAR_INCOME_RATIO1TO2;
            nextRatio = Define.BLOCK_STAR_INCOME_RATIO2TO3;
        }
        m_OldIncomeText.text = 100 * currentRatio + "%";
        m_NewIncomeText.text = 100 * nextRatio + "%";

        DoABLogic();
        // Each sprite name joins a prefix, the block type and a star level. The old icon uses the
        // current level and the new icon uses the next one.
        TSingleton<SpriteLoader>.S.ResetImageSprite("reset_" + TDBlockConfigTable.GetData(m_Data.blockId).blockType + m_Data.starLevel, m_OldBuildIcon);
        TSingleton<SpriteLoader>.S.ResetImageSprite("reset_" + TDBlockConfigTable.GetData(m_Data.blockId).blockType + (m_Data.starLevel + 1), m_NewBuildIcon);
        TSingleton<SpriteLoader>.S.ResetImageSprite("game_heart" + m_Data.starLevel, m_OldStarImg);
        TSingleton<SpriteLoader>.S.ResetImageSprite("game_heart" + (m_Data.starLevel + 1), m_NewStarImg);
        // SetNativeSize runs after the sprite swap so each star image takes the size of its new
        // sprite.
        m_OldStarImg.SetNativeSize();
        m_NewStarImg.SetNativeSize();
    }

    private void DoABLogic()
    {
        if (m_Data.starLevel == 1)
        {
            currentRatio = 1;
            nextRatio = Define.BLOCK_STAR_INCOME_RATIO1TO2;
        }
        else if (m_Data.starLevel == 2)
        {
            currentRatio = Define.BLOCK_STAR_INCOME_RATIO1TO2;
            nextRatio = Define.BLOCK_STAR_INCOME_RATIO2TO3;
        }
    }

    public void RegisterCloseEvent(System.Action<int> closeAction)
    {
        m_CloseAction = closeAction;
    }

    /// <summary>
    /// Both show and reward must succeed; anything less leaves the panel open and m_CanReset false.
    /// </summary>
    private void OnAdComplete(bool isShowSuccess, bool isRewardSuccess,bool isClick, string rewardID)
    {
        if(isRewardSuccess && isShowSuccess)
        {            
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("ABTest_event4");
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("ABTest_event5");
            m_CanReset = true;
            TMonoSingleton<AudioMgr>.S.PlaySound("Sound_LevelUp");

            HideSelfWithAnim();
        }
    }

    private void Update()
    {
        // Changes happen only when ad readiness flips. The button label switches between the
        // evolve text and a loading text.
        if (TSingleton<AdsMgrExtend>.S.AdsIsReadyByName())
        {
            if (!m_ResetBtn.interactable)
            {
                //设置按钮可以点击
                m_ResetBtn.interactable = true;
                m_ResetText.text = "进化街区";
            }
        }
        else
        {
            if (m_ResetBtn.interactable)
            {
                //设置按钮不可点击
                m_ResetBtn.interactable = false;
                m_ResetText.text = TDLanguageTable.Get("Common_LoadingAD");
            }
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
    }
#endregion
}

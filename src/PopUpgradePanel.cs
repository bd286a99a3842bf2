/*
 * Shows a block's upgrade panel: current level, income, income per second and worker count, each
 * with the gain from one level and from a multi-level ad upgrade. The upgrade button calls back
 * with (false, 1). A rewarded ad calls back with (true, m_RateUpgrade) and spends a charge from a
 * count timer that recharges over time. The registered callback does the upgrade itself; this
 * panel only rebuilds its texts afterwards in UpdateUI and pulses each text whose value changed.
 * Buttons stay disabled from Init and OnPanelOpen until OnPanelShowComplete, which also creates
 * the timer in one A/B branch.
 */
using System;
using UnityEngine;
using Ixberex;
using SydaTia.Game;
using BlockItemData = SydaTia.Game.BlockData.BlockItemData;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using Random = UnityEngine.Random;

public class PopUpgradePanel : AbstractAnimPanel
{
    [SerializeField]
    private Text m_RateText = null;
    [SerializeField]
    private Text m_CountDownText = null;

    [SerializeField]
    private Text m_UpgradeTitleText = null;
    [SerializeField]
    private Text m_CurLvText = null;
    [SerializeField]
    private Text m_LvAddText = null;
    [SerializeField]
    private Text m_SupLvAddText = null;

    [SerializeField]
    private Text m_CargoTitleText = null;
    [SerializeField]
    private Text m_CurCargoValueText = null;
    [SerializeField]
    private Text m_CargoValueAddText = null;
    [SerializeField]
    private Text m_SupCargoValueAddText = null;

    [SerializeField]
    private Text m_PersecTitleText = null;
    [SerializeField]
    private Text m_CurPersecText = null;
    [SerializeField]
    private Text m_PersecAddText = null;
    [SerializeField]
    private Text m_SupPersecAddText = null;

    [SerializeField]
    private Text m_PeopleTitleText = null;
    [SerializeField]
    private Text m_CurPeopleCountText = null;
    [SerializeField]
    private Text m_PeopleCountAddText = null;
    [SerializeField]
    private Text m_SupPeopleCountAddText = null;

    [SerializeField]
    private Button m_UpgradeBtn = null;

    [SerializeField]
    private Button m_AdUpgradeBtn = null;
    [SerializeField]
    private Text m_CostText = null;
    [SerializeField]
    private Text m_AdCounText = null;

    [SerializeField]
    private Image m_Bg = null;
    [SerializeField]
    private GameObject m_SuperObj = null;
    [SerializeField]
    private Text m_AdUpgradeText = null;

    /// <summary>
    /// Number of levels an ad upgrade adds, also shown as the "x" multiplier; CalcUpgradeRate
    /// rerolls it at init and after each ad reward.
    /// </summary>
    private int m_RateUpgrade = 1;
    /// <summary>
    /// Set by the opener; receives whether the upgrade came from an ad and how many levels to add.
    /// </summary>
    private Action<bool, int> m_UpgradeAction = null;
    private Action m_CloseAction = null;
    private BlockItemData m_Data = null;
    private bool m_HasWatchedAd = false;
    /// <summary>
    /// Created only in OnPanelShowComplete when the in-panel ad upgrade is enabled, and disposed in
    /// OnClose, so it is null outside that window.
    /// </summary>
    private GameDateCountTimer m_Timer = null;
    private int m_TimerId = -1;

    private Sequence m_CurLevelTween = null;
    private Sequence m_CurCargoTween = null;
    private Sequence m_CurProductivityTween = null;
    private Sequence m_CurFellowCountTween = null;
    private Sequence m_AddLevelTween = null;
    private Sequence m_AddCargoTween = null;
    private Sequence m_AddProductivityTween = null;
    private Sequence m_AddFellowCountTween = null;
    private Sequence m_SuperAddLevelTween = null;
    private Sequence m_SuperAddCargoTween = null;
    private Sequence m_SuperAddProductivityTween = null;
    private Sequence m_SuperAddFellowCountTween = null;

    /// <summary>
    /// Each field holds the text its label had at the last refresh. DoUIScaleTween compares against
    /// it to decide whether to pulse, and OnClose empties it.
    /// </summary>
    private string m_CurLevelTextStr = string.Empty;
    private string m_CurCargoTextStr = string.Empty;
    private string m_CurProductivityTextStr = string.Empty;
    private string m_CurFellowCountTextStr = string.Empty;
    private string m_AddLevelTextStr = string.Empty;
    private string m_AddCargoTextStr = string.Empty;
    private string m_AddProductivityTextStr = string.Empty;
    private string m_AddFellowCountTextStr = string.Empty;
    private string m_SuperAddLevelTextStr = string.Empty;
    private string m_SuperAddCargoTextStr = string.Empty;
    private string m_SuperAddProductivityTextStr = string.Empty;
    private string m_SuperAddFellowCountTextStr = string.Empty;

    /// <summary>
    /// A pulse grows to m_TweenScale over 0.1 s, then shrinks back over 0.08 s.
    /// </summary>
    private float m_TweenTime = 0.1f;
    private float m_TweenScale = 1.1f;
    private bool m_AdReady = false;
    private string m_AdUpgradeTextStr = null;

    private void Init()
    {
        // One-level upgrade. The counter incremented here feeds GameplayMgr.UpgradeClickEnough,
        // which together with the block data decides when the super-upgrade panel is offered.
        m_UpgradeBtn.GetComponent<ButtonClickStay>().clickAction = () =>
        {
            //点击回调
            if (m_UpgradeAction != null)
            {
                GameplayMgr.S.upgradeClickCount += 1;
                AudioMgr.S.PlaySound("Sound_LevelUp");
                EffectMgr.S.ShowUIEffectInPanel("money_splash", m_UpgradeBtn.transform.position, 1f, transform, maxSortingOrder);
                m_UpgradeAction(false, 1);
            }

            // Runs even with no callback registered, so the cost and button state stay current.
            UpdateUI();

            // When the ad upgrade lives in this panel, the separate super-upgrade panel is never
            // opened from here.
            if (AbTestActor.IsSuperUpgradeBtnShow())
            {
                return;
            }

            if (GameDataMgr.S.GetBlockData().CheckNextSupReady() && GameplayMgr.S.UpgradeClickEnough())
            {
                // The same upgrade callback is passed on so the other panel upgrades the same
                // block, and this panel then hides itself.
                UIMgr.S.OpenTopPanel<UIID>(UIID.PopSuperUpgradePanel, panel =>
                {
                    (panel as PopSuperUpgradePanel).RegisterUpgradeEvent(m_UpgradeAction);
                    (panel as PopSuperUpgradePanel).RegisterCloseEvent(() =>
                    {
                        // While guides are on, map entry is unfinished and the level-up guide has
                        // not reached its upgrade step, closing the super panel resets the guide
                        // instead of running this panel's close callback.
                        if (GuideMgr.S.IsGuideFinish(GuideType.EnterMap) == false
                            && GuideMgr.S.GetGuideLastStep(GuideType.LevelUp) < (int)GuideStep.EventLevelUpgrate
                            && GameMgr.S.showGuide == true)
                        {
                            EventSystem.S.Send(EventID.OnGuideReset);
                        }
                        else
                        {
                            //相外关闭
                            if (m_CloseAction != null)
                            {
                                m_CloseAction();
                            }
                        }
                    });
                }, m_Data);
                HideSelfWithAnim();
            }
        };

        // Analytics and ad counters update on every click, even when no ad is ready.
        m_AdUpgradeBtn.onClick.AddListener(() =>
        {
            DataAnalysisMgr.S.CustomEvent("ClickAD", "UpgradePanel");
            
            m_HasWatchedAd = true;
            GameplayMgr.S.watchSuperUPAdCount++;
            //重置连续点击
            GameplayMgr.S.notWatchSuperUPAdCount = 0;

            // The charge is spent as soon as the ad starts, before the reward result is known; the
            // upgrade itself waits for OnAdComplete.
            if (AdsMgrExtend.S.AdsIsReadyByName())
            {
                m_Timer.MinusCount(1);
                // FREE_AD_COUNT here must match the maximum passed to the timer constructor.
                m_AdCounText.text = m_Timer.CurrentCount + "/" + Define.FREE_AD_COUNT;
                // Disables the button once the last charge is used, e.g. count 1 becomes 0.
                SetAdBtn(m_Timer.CurrentCount > 0);
                AdDisplayer.Builder()
                    .SetForceShow(true)
                    .SetOnAdShowResultCallback(OnAdComplete)
                    .SetPlacementID("MainReward")
                    .Show("UpgradeFree");
            }
        });
        // Both buttons stay disabled until the open animation finishes.
        m_UpgradeBtn.interactable = false;
        m_AdUpgradeBtn.interactable = false;
        m_CountDownText.gameObject.SetActive(true);
        m_AdUpgradeBtn.gameObject.SetActive(true);
        m_AdCounText.gameObject.SetActive(true);
        // Caches the inspector label so Update can restore it after showing the loading text.
        m_AdUpgradeTextStr = m_AdUpgradeText.text;
        //倍率
        CalcUpgradeRate();
    }

    protected override void OnUIInit()
    {
        base.OnUIInit();
        Init();
    }

    protected override void OnPanelOpen(params object[] args)
    {
        base.OnPanelOpen(args);

        // With no argument, m_Data keeps the block from the previous opening.
        if (args != null && args[0] != null)
        {
            m_Data = args[0] as BlockItemData;
        }

        //遮罩Panel
        this.OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
        // Coin changes re-check whether the upgrade cost is affordable.
        RegisterEvent<EventID>(EventID.OnAddCoinNum, HandleEvent);
        UpdateUI();
        // UpdateUI may have enabled the button, so it is disabled again until the open animation
        // completes.
        m_UpgradeBtn.interactable = false;
        m_AdUpgradeBtn.interactable = false;
    }

    protected override void OnPanelShowComplete()
    {
        base.OnPanelShowComplete();
        // Affordability decides the button; m_Data must already have been set by OnPanelOpen.
        m_UpgradeBtn.interactable = m_Data.CheckUpgradeEnable();
        if (AbTestActor.IsSuperUpgradeBtnShow())
        {
            // A new timer each showing, holding at most FREE_AD_COUNT charges and counting down
            // FREE_UPGRADE_TIME_COUNTER between recharges.
            m_Timer = new GameDateCountTimer(Define.FREE_AD_COUNT, Define.FREE_UPGRADE_TIME_COUNTER);
            m_Timer.ticktockAction = leftTime =>
            {
                m_CountDownText.text = "RECHARGE : " + DateFormatHelper.FormatMaxUnitTimeOutTwo(leftTime);
            };
            // When the countdown ends, the new count is shown and the countdown label cleared.
            m_Timer.timerReachAction = () =>
            {
                m_AdCounText.text = m_Timer.CurrentCount + "/" + Define.FREE_AD_COUNT;
                m_CountDownText.text = "";
                SetAdBtn(m_Timer.CurrentCount > 0);
            };
            m_Timer.StartTimer();
            m_AdCounText.text = m_Timer.CurrentCount + "/" + Define.FREE_AD_COUNT;
            SetAdBtn(m_Timer.CurrentCount > 0);
        }
    }

    protected override void OnPanelHideComplete()
    {
        base.OnPanelHideComplete();
        CloseSelfPanel();

        // At the top upgrade level with stars still to gain, closing hands control to the close
        // callback; other hides close without calling it.
        if (m_Data.upgradeLevel == Define.BLOCK_UPGRADE_LEVEL_MAX && m_Data.starLevel < Define.BLOCK_STAR_MAX)
        {
            if (m_CloseAction != null)
            {
                m_CloseAction();
            }
        }
    }

    public void RegisterUpgradeEvent(Action<bool, int> upgradeAction)
    {
        m_UpgradeAction = upgradeAction;
    }

    public void RegisterCloseEvent(Action closeAction)
    {
        m_CloseAction = closeAction;
    }

    private void HandleEvent(int id, params object[] param)
    {
        switch ((EventID) id)
        {
            case EventID.OnAddCoinNum:
                if (m_Data.CheckUpgradeEnable())
                {
                    m_UpgradeBtn.interactable = true;
                }
                else
                {
                    m_UpgradeBtn.interactable = false;
                }
                break;
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Stops the timer so its callbacks no longer write to this panel's texts.
        if (m_Timer != null)
        {
            m_Timer.OnDisable();
            m_Timer = null;
        }
        EventSystem.S.Send(EventID.OnGuideSpeed);
        
        // Cleared so the next opening fills texts without pulsing.
        m_CurLevelTextStr = string.Empty;
        m_CurCargoTextStr = string.Empty;
        m_CurProductivityTextStr = string.Empty;
        m_CurFellowCountTextStr = string.Empty;
        m_AddLevelTextStr = string.Empty;
        m_AddCargoTextStr = string.Empty;
        m_AddProductivityTextStr = string.Empty;
        m_AddFellowCountTextStr = string.Empty;
        m_SuperAddLevelTextStr = string.Empty;
        m_SuperAddCargoTextStr = string.Empty;
        m_SuperAddProductivityTextStr = string.Empty;
        m_SuperAddFellowCountTextStr = string.Empty;
    }

    private void SetAdBtn(bool show)
    {
        m_AdUpgradeBtn.interactable = show;
        UIBlinkImage blinkImage = m_AdUpgradeBtn.GetComponent<UIBlinkImage>();
        if (show)
        {
            // The button only blinks when an ad is loaded as well; when disabled, ResetOffset runs
            // before the blink is turned off.
            blinkImage.enabled = m_AdReady ? true : false;
        }
        else
        {
            blinkImage.ResetOffset();
            blinkImage.enabled = false;
        }
        
    }
    
    private void UpdateUI()
    {
        // Every label is rebuilt from m_Data on each call; the super-gain texts use m_RateUpgrade
        // levels instead of one.
        m_CostText.text = StringHelper.FormatBigMoney(m_Data.GetUpgradeCost());
        m_RateText.text = "x" + m_RateUpgrade;

        m_UpgradeTitleText.text = TDLanguageTable.Get("UpgradePanel_LevelText");
        m_CurLvText.text = "Lv" + m_Data.upgradeLevel;
        m_LvAddText.text = "+" + 1;
        m_SupLvAddText.text = "+" + m_RateUpgrade;

        m_CargoTitleText.text = TDLanguageTable.Get("UpgradePanel_ValueText");
        m_CurCargoValueText.text = StringHelper.FormatBigMoney(m_Data.GetIncome());
        // Each gain is income at a target level minus current income, e.g. at level 5 with rate 3
        // the normal gain uses level 6 and the super gain level 8.
        m_CargoValueAddText.text = "+" + StringHelper.FormatBigMoney(m_Data.GetIncome(1 + m_Data.upgradeLevel) - m_Data.GetIncome());
        m_SupCargoValueAddText.text = "+" + StringHelper.FormatBigMoney(m_Data.GetIncome(m_RateUpgrade + m_Data.upgradeLevel) - m_Data.GetIncome());

        m_PersecTitleText.text = TDLanguageTable.Get("UpgradePanel_MoneySecText");
        m_CurPersecText.text = StringHelper.FormatBigMoney(m_Data.GetIncomePerSec()) + "/s";
       
        int fellowCount = m_Data.GetFellowCount(m_Data.upgradeLevel + 1);
        int interval = TDBlockConfigTable.GetIncomeInterval(m_Data.blockId);
        // The remote speed scale is kept to one decimal: 1.25 becomes 12 and is applied as ×12
        // then /10, i.e. 1.2.
        int rate = (int)(GameConfig.S.fellowMoveSpeedScaleInRemoteCofing * 10f);
        // Per-second estimate at the next level: income times workers, divided by the income
        // interval, scaled, minus the current per-second income.
        m_PersecAddText.text = "+" + StringHelper.FormatBigMoney(m_Data.GetIncome(m_Data.upgradeLevel + 1) * fellowCount / interval * rate / 10 - m_Data.GetIncomePerSec()) + "/s";

        fellowCount = m_Data.GetFellowCount(m_Data.upgradeLevel + m_RateUpgrade);
        m_SupPersecAddText.text = "+" + StringHelper.FormatBigMoney(m_Data.GetIncome(m_Data.upgradeLevel + m_RateUpgrade) * fellowCount / interval * rate / 10 - m_Data.GetIncomePerSec()) + "/s";

        m_PeopleTitleText.text = TDLanguageTable.Get("UpgradePanel_PopulationText");
        m_CurPeopleCountText.text = m_Data.GetFellowCount() + "";
        m_PeopleCountAddText.text = "+" + (m_Data.GetFellowCount(m_Data.upgradeLevel + 1) - m_Data.GetFellowCount());
        m_SupPeopleCountAddText.text = "+" + (m_Data.GetFellowCount(m_Data.upgradeLevel + m_RateUpgrade) - m_Data.GetFellowCount());

        m_UpgradeBtn.interactable = m_Data.CheckUpgradeEnable();

        // Reaching the maximum level closes the panel through its hide animation;
        // OnPanelHideComplete then decides whether to run the close callback.
        if (m_Data.CheckLevelMax())
        {
            HideSelfWithAnim();
        }

        ShowUIScaleEffect();
    }

    private void ShowUIScaleEffect()
    {
        DoUIScaleTween(ref m_CurLevelTextStr, m_CurLvText, ref m_CurLevelTween);
        DoUIScaleTween(ref m_CurCargoTextStr, m_CurCargoValueText, ref m_CurCargoTween);
        DoUIScaleTween(ref m_CurProductivityTextStr, m_CurPersecText, ref m_CurProductivityTween);
        DoUIScaleTween(ref m_CurFellowCountTextStr, m_CurPeopleCountText, ref m_CurFellowCountTween);
        DoUIScaleTween(ref m_AddLevelTextStr, m_LvAddText, ref m_AddLevelTween);
        DoUIScaleTween(ref m_AddCargoTextStr, m_CargoValueAddText, ref m_AddCargoTween);
        DoUIScaleTween(ref m_AddProductivityTextStr, m_PersecAddText, ref m_AddProductivityTween);
        DoUIScaleTween(ref m_AddFellowCountTextStr, m_PeopleCountAddText, ref m_AddFellowCountTween);
        DoUIScaleTween(ref m_SuperAddLevelTextStr, m_SupLvAddText, ref m_SuperAddLevelTween);
        DoUIScaleTween(ref m_SuperAddCargoTextStr, m_SupCargoValueAddText, ref m_SuperAddCargoTween);
        DoUIScaleTween(ref m_SuperAddProductivityTextStr, m_SupPersecAddText, ref m_SuperAddProductivityTween);
        DoUIScaleTween(ref m_SuperAddFellowCountTextStr, m_SupPeopleCountAddText, ref m_SuperAddFellowCountTween);
    }

    private void DoUIScaleTween(ref string textStr, Text text, ref Sequence seq)
    {
        // An empty cache means the label was first filled after opening, so only later changes
        // pulse.
        if (!string.IsNullOrEmpty(textStr) && textStr != text.text)
        {
            // Killing with completion snaps the old pulse to scale 1 before a new one starts, so
            // rapid clicks never stack the scale.
            seq?.Kill(true);

            seq = DOTween.Sequence();
            seq.Append(text.transform.DOScale(m_TweenScale, m_TweenTime));
            seq.Append(text.transform.DOScale(1, m_TweenTime * 0.8f));
        }

        // The cache updates whether or not a pulse ran.
        textStr = text.text;
    }

    private void OnAdComplete(bool isShowSuccess, bool isRewardSuccess, bool isClick, string rewardID)
    {
        // Nothing happens unless the ad both showed and granted its reward; the charge was already
        // spent on click.
        if (isShowSuccess && isRewardSuccess)
        {
            DataAnalysisMgr.S.CustomEvent("ABTest_event3");
            
            //升级!
            if (m_UpgradeAction != null)
            {
                AudioMgr.S.PlaySound("Sound_LevelUp");
                m_UpgradeAction(true, m_RateUpgrade);
                // Resets the click counter that gates the super-upgrade panel.
                GameplayMgr.S.upgradeClickCount = 0;
                // Read after m_UpgradeAction has run. The experience is credited only when the
                // trail effect completes, multiplied by the rate, e.g. 40 × 3 = 120.
                int upgradeExp = m_Data.GetExpWhenUpgrade();
                EffectMgr.S.ShowUIEffectInPanel("exp_Trail", new Vector3(1000, 1000, 7), EffectMgr.S.expPos, 0.6f, UIMgr.S.FindPanel<UIID>(UIID.MainGamePanel).transform, 50, () =>
                {
                    GameDataMgr.S.GetPlayerInfoData().AddExp(upgradeExp * m_RateUpgrade);
                });
            }
            
            // A new multiplier is drawn before the labels are rebuilt, so the super gains shown
            // match the next ad upgrade.
            CalcUpgradeRate();
            UpdateUI();
        }
    }

    private void CalcUpgradeRate()
    {
        // Unity's integer Random.Range excludes its upper bound, so with these bounds the rate is
        // 3.
        m_RateUpgrade = Random.Range(3, 4);
    }

    /// <summary>
    /// Polls ad readiness every frame. With no ad loaded, the button is disabled and shows the
    /// loading text. Once an ad loads, the button is re-enabled with its label while uses remain.
    /// </summary>
    private void Update()
    {
        m_AdReady = AdsMgrExtend.S.AdsIsReadyByName();
        if (!m_AdReady)
        {
            // Acts only on the change of state, so the loading text is set once, not every frame.
            if (m_AdUpgradeBtn.interactable)
            {
                SetAdBtn(false);
                m_AdUpgradeText.text = TDLanguageTable.Get("Common_LoadingAD");
            }
        }
        else
        {
            // Before the timer exists, or when the in-panel ad upgrade is off, the button is never
            // re-enabled here.
            if (m_Timer == null)
            {
                return;
            }
            if (!m_AdUpgradeBtn.interactable && m_Timer.CurrentCount > 0)
            {
                SetAdBtn(true);
                m_AdUpgradeText.text = m_AdUpgradeTextStr;
            }
        }
    }
}

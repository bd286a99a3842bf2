/*
 * Shows a popup that previews a block's next upgrade and offers two ways to apply it: a paid
 * one-level upgrade and a rewarded-ad super upgrade of m_RateUpgrade levels. OnPanelOpen takes the
 * block data from args[0], fills the preview rows and keeps both buttons disabled until
 * OnPanelShowComplete enables them. Upgrades themselves go through the caller's m_UpgradeAction.
 * After each upgrade UpdateUI refreshes the texts and hides the panel once the block reaches max
 * level. The super upgrade cooldown is a time string in the block data: SetNextSupStr writes it
 * after an ad reward or on close, and ShowLeftTime counts down to it with a repeating timer that
 * OnClose cancels.
 */
using UnityEngine; using Ixberex; using DG.Tweening; using UnityEngine.UI; using Spine.Unity; using System; using SydaTia.Game; public class PopSuperUpgradePanel : AbstractAnimPanel { [SerializeField] private Text m_NameText; [SerializeField] private Text m_DesRevenueText; [SerializeField] private Text m_DesPeopleDesText; [SerializeField] private Text m_PeopleText; [SerializeField] private Text m_IncomeText; [SerializeField] private Text m_PeopleAddText; [SerializeField] private Text m_IncomeAddText; [SerializeField] private RectTransform m_BgRectTransform; [SerializeField] private Button m_UpgradeBtn; [SerializeField] private Button m_AdUpgradeBtn; [SerializeField] private GameObject m_UpgradeObj; [SerializeField] private Text m_CostText; [SerializeField] private SkeletonGraphic[] m_Spines; [SerializeField] private Image[] m_Stars; [SerializeField] private RectTransform[] m_PropertyBGs; [SerializeField] private Text m_RateText; [SerializeField] private Text m_MaxDescribText; [SerializeField] private Text m_CountDownText; [SerializeField] private Text m_UpgradeTitleText; [SerializeField] private Text m_CurLvText; [SerializeField] private Text m_LvAddText; [SerializeField] private RectTransform m_CargoMoneyImg; [SerializeField] private Text m_CargoTitleText; [SerializeField] private Text m_CurCargoValueText; [SerializeField] private Text m_CargoValueAddText; [SerializeField] private RectTransform m_PersecMoneyImg; [SerializeField] private Text m_PersecTitleText; [SerializeField] private Text m_CurPersecText; [SerializeField] private Text m_PersecAddText; [SerializeField] private Text m_PeopleTitleText; [SerializeField] private Text m_CurPeopleCountText; [SerializeField] private Text m_PeopleCountAddText; [SerializeField] private Text m_MoveSpeedTitleText; [SerializeField] private Text m_CurMoveSpeedText; [SerializeField] private Text m_MoveSpeedAddText; [SerializeField] private Text m_CarrySpeedTitleText; [SerializeField] private Text m_CurCarrySpeedText; [SerializeField] private Text m_CarrySpeedAddText; [SerializeField] private GameObject m_ABTestObj; [SerializeField] private GameObject m_OldObj; [SerializeField] private GameObject m_MoveSpeedObj; [SerializeField] private GameObject m_CarrySpeedObj;
private int[] m_NowValues = new int[3];
private int[] m_NextValues = new int[3];
private Action<bool, int> m_UpgradeAction;
private Action m_CloseAction;

private BlockData.BlockItemData m_Data;

private int m_RateUpgrade = 1;
private int m_TimerId = -1;
private bool m_HasWatchedAd = false;

protected override void OnUIInit()
{
	base.OnUIInit();
	Init();
}

private void Init()
{
	// The paid path always sends (false, 1), while the ad path in OnAdComplete sends (true,
	// m_RateUpgrade). Sound and effects play only when a handler is registered.
	m_UpgradeBtn.onClick.AddListener(() =>
	{
		if (m_UpgradeAction != null)
		{
			TMonoSingleton<AudioMgr>.S.PlaySound("Sound_LevelUp");
			TMonoSingleton<EffectMgr>.S.ShowUIEffectInPanel("money_splash", this.m_UpgradeBtn.transform.position, 1, this.transform, this.maxSortingOrder);
			ShowEffect();
			m_UpgradeAction(false, 1);
		}

		// Runs even with no handler registered. UpdateUI may start hiding the panel if the block
		// is now at max level.
		UpdateUI();
		// The shown rows follow the new level as well.
		m_CurLvText.text = "Lv" + m_Data.upgradeLevel.ToString();
		m_CurCargoValueText.text = StringHelper.FormatBigMoney(m_Data.GetIncome());
		// Unlike UpdateUI, this preview level is not clamped to BLOCK_UPGRADE_LEVEL_MAX.
		m_CargoValueAddText.text = "+" + StringHelper.FormatBigMoney(m_Data.GetIncome((m_RateUpgrade + m_Data.upgradeLevel)) - m_Data.GetIncome());
		m_CurPersecText.text = StringHelper.FormatBigMoney(m_Data.GetIncomePerSec()) + "/s";
		// Same per-second formula as in OnPanelOpen. The config scale is truncated to tenths, so
		// 1.25 becomes 12, and BigInteger division truncates at each step. For example, income
		// 100, 4 fellows and an interval of 2 give 200, then 200 * 12 / 10 = 240.
		m_PersecAddText.text = "+" + StringHelper.FormatBigMoney((m_Data.GetIncome(m_Data.upgradeLevel + m_RateUpgrade) * m_Data.GetFellowCount(m_Data.upgradeLevel + m_RateUpgrade) / TDBlockConfigTable.GetIncomeInterval(m_Data.blockId)) * (int)(TSingleton<GameConfig>.S.fellowMoveSpeedScaleInRemoteCofing * 10) / 10 - m_Data.GetIncomePerSec()) + "/s";
		m_CurPeopleCountText.text = m_Data.GetFellowCount().ToString();
		m_PeopleCountAddText.text = "+" + (m_Data.GetFellowCount(m_Data.upgradeLevel + m_RateUpgrade) - m_Data.GetFellowCount()).ToString();
	});

	m_AdUpgradeBtn.onClick.AddListener(() =>
	{
		// The flag and ad counters change only when an ad is shown; OnClose then skips starting a
		// fresh cooldown.
		if (TSingleton<AdsMgrExtend>.S.AdsIsReadyByName())
		{
			m_HasWatchedAd = true;
			TMonoSingleton<GameplayMgr>.S.watchSuperUPAdCount++;
			TMonoSingleton<GameplayMgr>.S.notWatchSuperUPAdCount = 0;
			// The flag and counters are set before the result arrives, so they stay set even if
			// OnAdComplete gets no reward.
			AdDisplayer.Builder()
						.SetForceShow(true).SetOnAdShowResultCallback(OnAdComplete).SetPlacementID("MainReward")
						.Show("UpgradeFree");
		}
	});

	// These descriptions are set once per panel instance, not on every open.
	m_DesRevenueText.text = TDLanguageTable.Get("UpgradePanel_Content1");
	m_DesPeopleDesText.text = TDLanguageTable.Get("UpgradePanel_Content3");
}

private void ShowEffect()
{
	// Stops any coroutines still running on this panel before a new effect sequence starts.
	StopAllCoroutines();

	// If any spine is not valid, the whole effect is skipped, including the tweens. The code below
	// indexes 0 and 1, so both arrays need at least two entries.
	for (int i = 0; i < m_Spines.Length; i++)
	{
		if (!m_Spines[i].IsValid)
		{
			return;
		}
	}

	for (int i = 0; i < m_PropertyBGs.Length; i++)
	{
		// DOKill(true) completes running tweens, and x is then reset to 0. Without this, repeated
		// clicks would stack relative offsets.
		m_PropertyBGs[i].DOKill(true);
		m_PropertyBGs[i].transform.localPosition = new Vector3(0, m_PropertyBGs[i].transform.localPosition.y, 0f);
	}

	// The two rows animate in turn: the first right away, the second after UPGRADE_SPINE_DELAY.
	this.CallWithDelay(() =>
	{
		m_Spines[0].gameObject.SetActive(true);
		m_Spines[0].AnimationState.SetAnimation(1, "animation", false);
		// SetRelative moves by the offset from the current world x, and Yoyo loops move the row
		// out and back.
		m_PropertyBGs[0].DOMoveX(Define.UPGRADE_PROPERTY_MOVE_OFFSET, Define.UPGRADE_PROPTERY_MOVE_TIME).SetLoops(Define.UPGRADE_PROPERTY_MOVE_LOOP, LoopType.Yoyo).SetRelative();
	}, 0f);


	this.CallWithDelay(() =>
	{

		m_Spines[1].gameObject.SetActive(true);
		m_Spines[1].AnimationState.SetAnimation(1, "animation", false);
		m_PropertyBGs[1].DOMoveX(Define.UPGRADE_PROPERTY_MOVE_OFFSET, Define.UPGRADE_PROPTERY_MOVE_TIME).SetLoops(Define.UPGRADE_PROPERTY_MOVE_LOOP, LoopType.Yoyo).SetRelative();
	}, Define.UPGRADE_SPINE_DELAY);

}

protected override void OnPanelOpen(params object[] args)
{
	base.OnPanelOpen(args);

	// If no data is passed, m_Data keeps the block from the previous open.
	if (null != args && null != args[0])
	{
		m_Data = args[0] as BlockData.BlockItemData;
	}

	OpenDependPanel<EngineUI>(EngineUI.MaskPanel);

	// Coin changes re-evaluate whether the paid upgrade button is enabled.
	RegisterEvent<EventID>(EventID.OnAddCoinNum, HandleEvent);

	CalcUpgradeRate();
	UpdateUI();
	// Both buttons stay disabled during the open animation and are enabled in OnPanelShowComplete.
	m_UpgradeBtn.interactable = false;
	m_AdUpgradeBtn.interactable = false;

	// Every open selects m_ABTestObj over m_OldObj.
	m_OldObj.SetActive(false);
	m_ABTestObj.SetActive(true);

	m_UpgradeTitleText.text = TDLanguageTable.Get("UpgradePanel_LevelText");
	m_CurLvText.text = "Lv" + m_Data.upgradeLevel.ToString();
	m_LvAddText.text = "+" + m_RateUpgrade;

	m_CargoTitleText.text = TDLanguageTable.Get("UpgradePanel_ValueText");
	m_CurCargoValueText.text = StringHelper.FormatBigMoney(m_Data.GetIncome());
	m_CargoValueAddText.text = "+" + StringHelper.FormatBigMoney(m_Data.GetIncome((m_RateUpgrade + m_Data.upgradeLevel)) - m_Data.GetIncome());


	m_PersecTitleText.text = TDLanguageTable.Get("UpgradePanel_MoneySecText");
	m_CurPersecText.text = StringHelper.FormatBigMoney(m_Data.GetIncomePerSec()) + "/s";

	int fellowCount = m_Data.GetFellowCount(m_Data.upgradeLevel + m_RateUpgrade);
	int incomeInterval = TDBlockConfigTable.GetIncomeInterval(m_Data.blockId);
	int fellowMoveSpeedScale = (int)(TSingleton<GameConfig>.S.fellowMoveSpeedScaleInRemoteCofing * 10);
	// Divides before scaling, so the value matches the click handler's preview exactly.
	BigInteger incomePerSec = (m_Data.GetIncome(m_Data.upgradeLevel + m_RateUpgrade) * fellowCount / incomeInterval) * fellowMoveSpeedScale / 10;
	m_PersecAddText.text = "+" + StringHelper.FormatBigMoney(incomePerSec - m_Data.GetIncomePerSec()) + "/s";

	m_PeopleTitleText.text = TDLanguageTable.Get("UpgradePanel_PopulationText");
	m_CurPeopleCountText.text = m_Data.GetFellowCount().ToString();
	m_PeopleCountAddText.text = "+" + (m_Data.GetFellowCount(m_Data.upgradeLevel + m_RateUpgrade) - m_Data.GetFellowCount()).ToString();

	m_MoveSpeedTitleText.text = TDLanguageTable.Get("UpgradePanel_MovingText");
	// Move and carry speed are filled in, but their rows are hidden just below.
	m_CurMoveSpeedText.text = m_Data.GetMoveSpeed(m_Data.upgradeLevel).ToString();
	m_MoveSpeedAddText.text = "+" +
	                          (m_Data.GetMoveSpeed(m_Data.upgradeLevel + m_RateUpgrade) -
	                           m_Data.GetMoveSpeed(m_Data.upgradeLevel)).ToString();

	m_CarrySpeedTitleText.text = TDLanguageTable.Get("UpgradePanel_PowerText");
	m_CurCarrySpeedText.text = m_Data.GetCarrySpeed(m_Data.upgradeLevel).ToString();
	m_CarrySpeedAddText.text = "+" +
	                           (m_Data.GetCarrySpeed(m_Data.upgradeLevel + m_RateUpgrade) -
	                            m_Data.GetCarrySpeed(m_Data.upgradeLevel)).ToString();

	m_MoveSpeedObj.SetActive(false);
	m_CarrySpeedObj.SetActive(false);

	// Each current value sits at y 0 with its increase 30 units below, at a fixed x of 213.
	m_CurLvText.rectTransform.anchoredPosition = new Vector2(213, 0);
	m_LvAddText.rectTransform.anchoredPosition = new Vector2(213, -30);
	m_CurCargoValueText.rectTransform.anchoredPosition = new Vector2(213, 0);
	m_CargoValueAddText.rectTransform.anchoredPosition = new Vector2(213, -30);
	m_CurPersecText.rectTransform.anchoredPosition = new Vector2(213, 0);
	m_PersecAddText.rectTransform.anchoredPosition = new Vector2(213, -30);
	m_CurPeopleCountText.rectTransform.anchoredPosition = new Vector2(213, 0);
	m_PeopleCountAddText.rectTransform.anchoredPosition = new Vector2(213, -30);
}

private void ResetUI()
{
	// Assumes m_Stars holds at least BLOCK_STAR_MAX images.
	for (int i = 0; i < Define.BLOCK_STAR_MAX; i++)
	{
		m_Stars[i].enabled = false;
	}

	for (int i = 0; i < m_PropertyBGs.Length; i++)
	{
		m_PropertyBGs[i].transform.localPosition = new Vector3(0, m_PropertyBGs[i].transform.localPosition.y, 0f);
	}

	m_UpgradeObj.SetActive(true);

	m_MaxDescribText.text = string.Empty;
	CalcUpgradeRate();
}

private void CheckSupUpgradeLeftTime()
{
	// SetNextSupStr writes this string with DateTime.ToString(), and Parse reads it back in the
	// same current-culture format.
	var nextSupUpTime = DateTime.Parse(TSingleton<GameDataMgr>.S.GetBlockData().GetNextSupUpTimeStr());

	// A deadline that has passed enables the ad button. Otherwise the countdown starts and the
	// button stays off.
	if (nextSupUpTime <= DateTime.Now)
	{
		SetAdBtn(true);
		m_CountDownText.text = string.Empty;
	}
	else
	{
		ShowLeftTime();
		SetAdBtn(false);
	}
}

private void ShowLeftTime()
{
	DateTime nextSupUpTime = DateTime.Parse(TSingleton<GameDataMgr>.S.GetBlockData().GetNextSupUpTimeStr());
	// Remaining seconds are truncated to an int for display.
	int leftTime = (int)(nextSupUpTime - DateTime.Now).TotalSeconds;
	
	m_CountDownText.text = "NEXT SUPER UPGRADE : " + DateFormatHelper.FormatMaxUnitTimeOutTwo(leftTime);

	// Ticks every second until cancelled; the deadline nextSupUpTime is captured once, so a later change to
	// the stored time does not move this countdown.
	m_TimerId = Timer.S.Post2Really(i =>
	{
		m_CountDownText.text = "NEXT SUPER UPGRADE : " + DateFormatHelper.FormatMaxUnitTimeOutTwo((int)(nextSupUpTime - DateTime.Now).TotalSeconds);
		// The callback reads m_TimerId when it fires, so it cancels whichever timer id is stored
		// at that moment.
		if (nextSupUpTime <= DateTime.Now)
		{
			SetAdBtn(true);
			Timer.S.Cancel(m_TimerId);
		}
	}, 1, -1);
}

private void CalcUpgradeRate()
{
	// With int arguments the upper bound is exclusive, so this returns 3.
	m_RateUpgrade = UnityEngine.Random.Range(3, 4);
}

protected override void OnPanelShowComplete()
{
	base.OnPanelShowComplete();
	ShowEffect();
	// The ad button is enabled here regardless of the cooldown state.
	m_UpgradeBtn.interactable = m_Data.CheckUpgradeEnable();
	m_AdUpgradeBtn.interactable = true;

	// OnPopUpgradeOpen is sent only while guide 1 is unfinished.
	if (!TMonoSingleton<GuideMgr>.S.IsGuideFinish(1))
	{
		TSingleton<EventSystem>.S.Send(EventID.OnPopUpgradeOpen);
	}
}

protected override void OnPanelHideComplete()
{
	base.OnPanelHideComplete();
	CloseSelfPanel();

	// The close callback runs only when the block is at max level with stars still below
	// BLOCK_STAR_MAX.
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
	// Only one handler is kept, so a later registration replaces the earlier one.
	m_UpgradeAction = upgradeAction;
}

public void RegisterCloseEvent(Action closeAction)
{
	m_CloseAction = closeAction;
}

private void UpdateUI()
{
	// Stars are only switched on here, never off, and m_Stars must cover starLevel entries.
	for (int i = 0; i < m_Data.starLevel; i++)
	{
		m_Stars[i].enabled = true;
	}

	m_RateText.text = "x" + m_RateUpgrade;
	m_CostText.text = StringHelper.FormatBigMoney(m_Data.GetUpgradeCost());

	m_PeopleText.text = m_Data.GetFellowCount().ToString();
	m_IncomeText.text = StringHelper.FormatBigMoney(m_Data.GetIncome());

	// Clamped preview level: with level 8, rate 3 and a max of 10, the row shows level 10.
	int previewLevel = Mathf.Min(m_Data.upgradeLevel + m_RateUpgrade, Define.BLOCK_UPGRADE_LEVEL_MAX);
	m_PeopleAddText.text = m_Data.GetFellowCount(previewLevel).ToString();
	m_IncomeAddText.text = StringHelper.FormatBigMoney(m_Data.GetIncome(previewLevel));

	m_UpgradeBtn.interactable = m_Data.CheckUpgradeEnable();

	// Hiding leads to OnPanelHideComplete, which closes the panel and may invoke the close
	// callback.
	if (m_Data.CheckLevelMax())
	{
		HideSelfWithAnim();
	}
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

private void OnAdComplete(bool isShowSuccess, bool isRewardSuccess, bool isClick, string rewardID)
{
	// A reward is granted only when the ad both showed and reported success.
	if (isShowSuccess && isRewardSuccess)
	{
		TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("ABTest_event3");

		if (m_UpgradeAction != null)
		{
			TMonoSingleton<AudioMgr>.S.PlaySound("Sound_LevelUp");
			m_UpgradeAction(true, m_RateUpgrade);
			TMonoSingleton<GameplayMgr>.S.upgradeClickCount = 0;

			// The base exp is captured now. The total is added only when the trail effect calls
			// back, and m_RateUpgrade is read at that time, e.g. 20 * 3 = 60 exp.
			int upgradeExp = m_Data.GetExpWhenUpgrade();
			TMonoSingleton<EffectMgr>.S.ShowUIEffectInPanel("exp_Trail", new Vector3(1000, 1000, 7), TMonoSingleton<EffectMgr>.S.expPos, 0.6f, TMonoSingleton<UIMgr>.S.FindPanel<UIID>(UIID.MainGamePanel).transform, 50, () =>
                                                            {
                                                                TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddExp(upgradeExp * m_RateUpgrade);
                                                            });
			ShowEffect();
		}
		// Starts a fresh cooldown and countdown, then disables the ad button until it ends.
		SetNextSupStr();
		ShowLeftTime();
		SetAdBtn(false);
        
		CalcUpgradeRate();
		UpdateUI();

		HideSelfWithAnim();
	}
}

private void SetAdBtn(bool show)
{
	m_AdUpgradeBtn.interactable = show;
	// Assumes the button carries a UIBlinkImage, which is looked up on every call.
	UIBlinkImage blinkImage = m_AdUpgradeBtn.GetComponent<UIBlinkImage>();

	if (show)
	{
		m_CountDownText.text = string.Empty;
		blinkImage.enabled = true;
	}
	else
	{
		blinkImage.ResetOffset();
		blinkImage.enabled = false;
	}
}

private void SetNextSupStr()
{
	// The deadline is local time now plus SuperInterval() seconds, stored as text.
	string nextSupUpTimeStr = DateTime.Now.AddSeconds(TMonoSingleton<GameplayMgr>.S.SuperInterval()).ToString();
	Log.i(TMonoSingleton<GameplayMgr>.S.SuperInterval());
	TSingleton<GameDataMgr>.S.GetBlockData().SetNextSupUpTime(nextSupUpTimeStr);
}

#region overrides

protected override void OnClose()
{
	base.OnClose();

	// Closing without an ad view also restarts the cooldown from the close time.
	if (!m_HasWatchedAd)
	{
		SetNextSupStr();
	}

	// OnSuperUpgradeClose is sent only while the super upgrade tutorial is unfinished.
	if (!TMonoSingleton<GuideMgr>.S.IsGuideFinish(Define.TUTORIAL_SUPER_UPGRADE_ID))
	{
		TSingleton<EventSystem>.S.Send(EventID.OnSuperUpgradeClose);
	}

	// m_TimerId starts at -1, so this cancel runs even when no countdown was started.
	Timer.S.Cancel(m_TimerId);
}
#endregion
}

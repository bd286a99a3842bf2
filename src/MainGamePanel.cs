/*
 * Runs the main game screen. Init, called from OnUIInit, caches the player, block and mission
 * data, builds the field list, adds the button listeners and starts the boss idle animation cycle.
 * OnPanelOpen sends fifteen events into HandleEvent, which updates star counts, grows the block
 * list, arms the treasure box and runs the money and exp boost countdowns. About every half
 * second, Update refreshes currency, level, progress bars and mission progress, and it shows or
 * hides the task and talent buttons while the tutorial check is on. The progress bars divide by
 * levelUpNeedExp, so UpdateStateUI has to run again after any level change.
 */
using DG.Tweening;
using SydaTia.Game;
using Ixberex;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MainGamePanel : AbstractPanel
{
    [SerializeField] private FieldScrollView m_ListView;
    [SerializeField] private Text m_MoneyText;
    [SerializeField] private Text m_MoneyPerSecText;
    [SerializeField] private Text m_DiamondText;
    [SerializeField] private Text m_LevelText;
    [SerializeField] private Image m_ProgressImage;
    [SerializeField] private Image m_TreasureBoxProgressImage;
    [SerializeField] private Text m_HpText;
    [SerializeField] private Text m_AttText;
    [SerializeField] private Text m_Star1BlockCountText;
    [SerializeField] private Text m_Star2BlockCountText;
    [SerializeField] private Text m_Star3BlcokCountText;
    [SerializeField] private SkeletonGraphic m_BossAnimState;
    [SerializeField] private VerticalLayout m_VerticalLayout;
    [SerializeField] private ScrollRect m_ScrollRect;
    [SerializeField] private Button m_MapBtn;
    [SerializeField] private Button m_TalentBtn;
    [SerializeField] private Button m_ShopBtn;
    [SerializeField] private Button m_AddDiamondBtn;
    [SerializeField] private Button m_TaskBtn;
    [SerializeField] private Button m_SettingBtn;
    [SerializeField] private Button m_GetTreasureBtn;
    [SerializeField] private Button m_TaskBtn2;
    [SerializeField] private Button m_DoubleSpeedBtn;
    [SerializeField] private Text m_DoubleSpeedCountText;
    [SerializeField] private GameObject m_CashEnhanceCountDown;
    [SerializeField] private GameObject m_ExpEnhanceCountDown;
    [SerializeField] private Text m_CashEnhanceCountDownText;
    [SerializeField] private Text m_ExpEnhanceCountDownText;
    [SerializeField] private Text m_MissionProgressText;
    [SerializeField] private Text m_MissionProgressText2;
    [SerializeField] private Image m_ProgressMark;

    /// <summary>
    /// Cached in Init. Update returns early while this is still null, so nothing is drawn before
    /// Init has run.
    /// </summary>
    private PlayerInfoData m_PlayerData;
    private BlockData m_BlockData;
    private MissionData m_MissionData;
    
    private int m_TimerId = -1;
    /// <summary>
    /// Id of the boss idle animation timer, kept so OnClose can cancel it.
    /// </summary>
    private int m_AnimTimerId = -1;
    private bool m_Stop;
    /// <summary>
    /// Boss idle variant, cycling through 1, 2 and 3. It is increased before use, so the first
    /// timer callback plays idle_2.
    /// </summary>
    private int m_AnimType = 1;
    /// <summary>
    /// Number of field items created in m_ListView. It starts from the saved creatBlockCount and is
    /// written back through SetCreateCount whenever it grows.
    /// </summary>
    private int m_CreatedCount;
    private float m_UpdateInterval = 0.5f;
    /// <summary>
    /// Time gathered since the last UI refresh. Update resets it to 0 once it passes
    /// m_UpdateInterval.
    /// </summary>
    private float m_UpdateTime;
    private float m_TalentExpRatio;

    private int m_MoneySpeedUpTimerId = -1;
    private int m_ExpSpeedUpTimerId = -1;
    private int m_MoneySpeedUpTime;
    private int m_ExpSpeedUpTime;
    /// <summary>
    /// Experience span of the current level, used as the divisor for both progress bars.
    /// UpdateStateUI sets it below the level cap.
    /// </summary>
    private long levelUpNeedExp;
    private Sprite m_BoxSprite1;
    private Sprite m_BoxSprite2;
    /// <summary>
    /// Looping pulse tween on the treasure button. It is killed before any state change so two
    /// loops never run at once.
    /// </summary>
    private Sequence m_GetTreasureBoxSeq;
    /// <summary>
    /// Result of AbTestActor.IsTutorialChanged(). Update only gates the task and talent buttons
    /// when this flag is set.
    /// </summary>
    private bool m_ShouldCheckTutorial;
    private bool m_StartCheckTutorial = false;
    private float m_CheckTutorialInterval = 0.5f;
    private float m_CheckTutorialTime;
    private Image m_TaskBtnImage;
    private Image m_TalentBtnImage;

    protected override void OnUIInit()
    {
        base.OnUIInit();

        Init();
    }

    protected override void OnPanelOpen(params object[] args)
    {
        base.OnPanelOpen(args);

		// Every event goes to the single HandleEvent dispatcher, which switches on the event id.
		RegisterEvent(EventID.OnPlayerLevelUp, HandleEvent);
		RegisterEvent(EventID.OnBossDead, HandleEvent);
		RegisterEvent(EventID.OnBlockUnlocked, HandleEvent);
		RegisterEvent(EventID.OnBlockReseted, HandleEvent);
		RegisterEvent(EventID.OnFightBossStart, HandleEvent);
		RegisterEvent(EventID.OnFightBossEnd, HandleEvent);
		RegisterEvent(EventID.OnTalentUpgraded, HandleEvent);
		RegisterEvent(EventID.OnGuideUpgrade, HandleEvent);
        RegisterEvent(EventID.OnGuideUnlock, HandleEvent);
        RegisterEvent(EventID.OnGuideReset, HandleEvent);
        RegisterEvent(EventID.OnMoneySpeedUp, HandleEvent);
        RegisterEvent(EventID.OnExpSpeedUp, HandleEvent);
        RegisterEvent(EventID.OnLevelExpFull, HandleEvent);
        RegisterEvent(EventID.OnMoneySpeedDown, HandleEvent);
        RegisterEvent(EventID.OnRefreshSpeedUpTime, HandleEvent);

        // The treasure box starts out disabled each time the panel opens, and OnLevelExpFull arms
        // it again.
        SetGetTreasureBoxBtnEnable(false);

		m_ShouldCheckTutorial = AbTestActor.IsTutorialChanged();
        m_StartCheckTutorial = true;
		m_TaskBtnImage = m_TaskBtn.GetComponent<Image>();
        m_TalentBtnImage = m_TalentBtn.GetComponent<Image>();
    }

    protected override void OnClose()
    {
        base.OnClose();
		TMonoSingleton<Timer>.S.Cancel(m_AnimTimerId);
    }

    #region private methods

    private void Init()
    {
        TSingleton<MusicMgr>.S.PlayBgMusic();

        m_PlayerData = TSingleton<GameDataMgr>.S.GetPlayerInfoData();
        m_BlockData = TSingleton<GameDataMgr>.S.GetBlockData();
        m_MissionData = TSingleton<GameDataMgr>.S.GetMissionData();
        m_TalentExpRatio = TSingleton<GameConfig>.S.GetExpRatio();

        UpdateStateUI();
        UpdateBlockStarState();

        // Each callback moves the boss to the next idle animation and loops it on track 0,
        // wrapping from 3 back to 1.
        m_AnimTimerId = TMonoSingleton<Timer>.S.Post2Really(
            (i) => 
        {
            m_AnimType++;
            if (m_AnimType > 3)
            {
                m_AnimType = 1;
            }
            m_BossAnimState.AnimationState.SetAnimation(0, "idle_" + m_AnimType, true);
        }, 4.0f, -1);

        // The list is first filled to the saved count so that previously created blocks are shown
        // again.
        m_CreatedCount = m_BlockData.creatBlockCount;
        m_ListView.InitItems(m_CreatedCount);
        m_VerticalLayout.InitChild();
        m_MapBtn.onClick.AddListener(() =>
        {
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("Main_ui_button_click");
            TMonoSingleton<AudioMgr>.S.PlaySound("Sound_ButtonClick");
            TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.MapPanel);
        });
        m_TalentBtn.onClick.AddListener(() =>
        {
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("Main_ui_button_click");
            TMonoSingleton<AudioMgr>.S.PlaySound("Sound_ButtonClick");
            TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.TalentPanel);
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("TalentClick");
        });
        m_ShopBtn.onClick.AddListener(() =>
        {
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("Main_ui_button_click");
            TMonoSingleton<AudioMgr>.S.PlaySound("Sound_ButtonClick");
            TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.ShopPanel);
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("ShopClick");
        });
		m_AddDiamondBtn.onClick.AddListener(() =>
		{
			TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("Main_ui_button_click");
			TMonoSingleton<AudioMgr>.S.PlaySound("Sound_ButtonClick");
			TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.ShopPanel);
			TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("AddDiamondClick");
		});
        m_TaskBtn.onClick.AddListener(() =>
        {
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("Main_ui_button_click");
            TMonoSingleton<AudioMgr>.S.PlaySound("Sound_ButtonClick");
            TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.TaskPanel);
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("TaskClick");
        });
        m_SettingBtn.onClick.AddListener(() =>
        {
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("Main_ui_button_click");
            TMonoSingleton<AudioMgr>.S.PlaySound("Sound_ButtonClick");
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.SettingPanle);
        });
        m_GetTreasureBtn.onClick.AddListener(() =>
        {
            TMonoSingleton<AudioMgr>.S.PlaySound("Sound_ButtonClick");
            // The level is raised before UpdateStateUI runs, so levelUpNeedExp already holds the
            // new level's span when Update next divides by it.
            TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddLevel(1);
            UpdateStateUI();
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.TreasureBoxPanel);
            SetGetTreasureBoxBtnEnable(false);
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("TreasureBoxClick");
        });
        m_DoubleSpeedBtn.onClick.AddListener(() =>
        {
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("Main_ui_button_click");
            TMonoSingleton<AudioMgr>.S.PlaySound("Sound_ButtonClick");
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.SpeedUpPanel);
        });
        m_ExpEnhanceCountDown.SetActive(false);
        m_CashEnhanceCountDown.SetActive(false);

        // The optional A/B layout component on the same object overrides button visibility once
        // during setup.
        var abTest = this.GetComponent<MainGamePanelABTest>();
        if (abTest != null)
        {
            abTest.Init();
        }

        m_BoxSprite1 = TSingleton<SpriteLoader>.S.GetSpriteByName("xiangzi_1");
        m_BoxSprite2 = TSingleton<SpriteLoader>.S.GetSpriteByName("xiangzi_2");
    }

    /// <summary>
    /// Any running pulse is killed first. Enabling shows the button at full opacity, makes it
    /// clickable and loops its scale between 0.3 and 0.25, 0.4 seconds each way. Disabling resets
    /// the small box sprite, sets the scale to 0.35 and alpha to 0.5, and turns off the Button
    /// component so clicks are ignored.
    /// </summary>
    private void SetGetTreasureBoxBtnEnable(bool enable)
    {
        if (m_GetTreasureBoxSeq != null)
        {
            m_GetTreasureBoxSeq.Kill();
            m_GetTreasureBoxSeq = null;
        }
        if (enable)
        {
            m_GetTreasureBtn.GetComponent<Image>().color = new Color(1, 1, 1, 1f);
            m_GetTreasureBtn.enabled = true;
            m_GetTreasureBoxSeq = DOTween.Sequence();
            m_GetTreasureBoxSeq.Append(m_GetTreasureBtn.GetComponent<RectTransform>().DOScale(0.3f, 0.4f));
            m_GetTreasureBoxSeq.Append(m_GetTreasureBtn.GetComponent<RectTransform>().DOScale(0.25f, 0.4f));
            m_GetTreasureBoxSeq.SetLoops(-1);
        }
        else
        {
            m_GetTreasureBtn.GetComponent<Image>().sprite = m_BoxSprite1;
            m_GetTreasureBtn.GetComponent<RectTransform>().localScale = new Vector3(0.35f, 0.35f, 1f);
            m_GetTreasureBtn.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            m_GetTreasureBtn.enabled = false;
        }
    }

    private void HandleEvent(int id, params object[] param)
    {
        switch ((EventID)id)
        {
            case EventID.OnBossDead:
                // The layout rebuild goes through CallWithDelay instead of running at once.
                this.CallWithDelay(() =>
                {
                    m_VerticalLayout.RebuildChild();
                });
                break;
			case EventID.OnBlockReseted:
				UpdateBlockStarState();
				break;
			// Star counts are recounted, the list may grow, and ShowRatePanel is only called when
			// the event carries a non-null first argument.
			case EventID.OnBlockUnlocked:
				{
					UpdateBlockStarState();
					TryToAddNewBlock();
                    if(param[0] != null)
                    {
                        ShowRatePanel((int)param[0]);
                    }
                    break;
                }
            case EventID.OnPlayerLevelUp:
                UpdateStateUI();
                TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.LevelUpPanel);
                break;
            // A big box sprite is used when the next level is a multiple of 4. At level 7, (7 + 1)
            // % 4 is 0, so m_BoxSprite2 is shown; at level 5 it is m_BoxSprite1.
            case EventID.OnLevelExpFull:
                SetGetTreasureBoxBtnEnable(true);
                Image boxImg = m_GetTreasureBtn.GetComponent<Image>();
                boxImg.sprite = null;
                bool isBigBox = (TSingleton<GameDataMgr>.S.GetPlayerInfoData().level + 1) % 4 == 0;
                if (isBigBox)
                {
                    boxImg.sprite = m_BoxSprite2;
                }
                else
                {
                    boxImg.sprite = m_BoxSprite1;
                }
                break;
            case EventID.OnFightBossStart:
                m_Stop = true;
                break;
            case EventID.OnFightBossEnd:
                m_Stop = false;
                break;
            // Only the ExpEnhance talent changes the cached exp ratio. Other talent types are
            // ignored here.
            case EventID.OnTalentUpgraded:
                int talentType = (int)param[0];
                if (talentType == (int)TDPassiveSkillConfigTable.TalentType.ExpEnhance)
                {
                    m_TalentExpRatio = TSingleton<GameConfig>.S.GetExpRatio();
                }
                break;
            case EventID.OnGuideUpgrade:
            case EventID.OnGuideUnlock:
            case EventID.OnGuideReset:
                {
                    // A normalized vertical position of 1 scrolls the field list back to the top.
                    m_ScrollRect.verticalNormalizedPosition = 1;
                    break;
                }
            case EventID.OnMoneySpeedUp:
                {
                    ShowMoneySpeedUp((int)param[0]);
                    break;
                }
            case EventID.OnExpSpeedUp:
                {
                    ShowExpSpeedUp((int)param[0]);
                    break;
                }
            case EventID.OnMoneySpeedDown:
                m_DoubleSpeedCountText.gameObject.SetActive(false);
                break;
            case EventID.OnRefreshSpeedUpTime:
                {
                    // The first argument is a total in the unit GetCountDownBySum expects, and it
                    // is formatted into the double speed label.
                    int sumTime = (int)param[0];
                    m_DoubleSpeedCountText.gameObject.SetActive(true);
                    m_DoubleSpeedCountText.text = TSingleton<DigitMgr>.S.GetCountDownBySum(sumTime);
                    break;
                }
        }
    }

    /// <summary>
    /// Cancels any running countdown so a new boost restarts the display instead of two timers
    /// writing the same text. It shows the full total at once through SetMoneySpeedUp(0) and then
    /// hands SetMoneySpeedUp to the timer.
    /// </summary>
    private void ShowMoneySpeedUp(int times)
    {
        if (m_MoneySpeedUpTimerId != -1)
        {
            Timer.S.Cancel(m_MoneySpeedUpTimerId);
        }
        m_CashEnhanceCountDown.SetActive(true);
        m_MoneySpeedUpTime = times;
        SetMoneySpeedUp(0);
        Log.i("Restart money speed up, time is: " + m_MoneySpeedUpTime);
        m_MoneySpeedUpTimerId = Timer.S.Post2Scale(SetMoneySpeedUp, 1, times);
    }

    /// <summary>
    /// Remaining time is the total minus count. With a total of 60, count 59 shows 1 and count 60
    /// shows 0, clears the timer id and hides the countdown. The label is still written at zero.
    /// </summary>
    private void SetMoneySpeedUp(int count)
    {
        if (m_MoneySpeedUpTime - count <= 0)
        {
            m_MoneySpeedUpTimerId = -1;
            m_CashEnhanceCountDown.SetActive(false);
        }
        m_CashEnhanceCountDownText.text = TSingleton<DigitMgr>.S.GetCountDownBySum(m_MoneySpeedUpTime - count);
    }

    /// <summary>
    /// Same restart pattern as ShowMoneySpeedUp, applied to the exp boost countdown.
    /// </summary>
    private void ShowExpSpeedUp(int times)
    {
        if (m_ExpSpeedUpTimerId != -1)
        {
            Timer.S.Cancel(m_ExpSpeedUpTimerId);
        }
        m_ExpEnhanceCountDown.SetActive(true);
        m_ExpSpeedUpTime = times;
        Log.i("Restart exp speed up, time is: " + m_ExpSpeedUpTime);
        SetExpSpeedUp(0);
        m_ExpSpeedUpTimerId = Timer.S.Post2Scale(SetExpSpeedUp, 1, times);
    }

    /// <summary>
    /// Remaining time is m_ExpSpeedUpTime minus count. At zero or below it clears the timer id and
    /// hides the exp countdown.
    /// </summary>
    private void SetExpSpeedUp(int count)
    {
        if (m_ExpSpeedUpTime  - count <= 0)
        {
            m_ExpSpeedUpTimerId = -1;
            m_ExpEnhanceCountDown.SetActive(false);
        }
        m_ExpEnhanceCountDownText.text = TSingleton<DigitMgr>.S.GetCountDownBySum(m_ExpSpeedUpTime - count);
    }

    private void ShowRatePanel(int id)
    {
        bool canOpen = true;
        float rateRecord = PlayerPrefs.GetInt("rate", 1);
        if (rateRecord < 0)
        {
            canOpen = false;
        }
        if(canOpen && (id == 1004 || 
            id == 1012 || 
            id == 1024))
        {
        }
    }

    /// <summary>
    /// Below the level cap this only recomputes levelUpNeedExp as the difference between the next
    /// level's and the current level's GetPlayerUpgradeNeedExp values, for example 1600 - 1000 =
    /// 600. At the cap it fills both bars and returns.
    /// </summary>
    private void UpdateStateUI()
    {
        // 进度
        if (m_PlayerData.level >= Define.PLAYER_MAX_LEVEL)
        {
            m_ProgressImage.fillAmount = 1;
            m_TreasureBoxProgressImage.fillAmount = 1;
            return;
        }
        long curExp = TDLevelConfigTable.GetPlayerUpgradeNeedExp(m_PlayerData.level);
        var nextExp = TDLevelConfigTable.GetPlayerUpgradeNeedExp(m_PlayerData.level + 1);
        // Update divides by this value. It stays unset when the level is 240 or more, where Update
        // shows the bars full instead.
        levelUpNeedExp = nextExp - curExp;
    }

    private void InitBossHead()
    {
    }

    private void UpdateBossKillState()
    {
    }

    /// <summary>
    /// Counts unlocked blocks with star levels 1, 2 and 3. Locked blocks and other star levels are
    /// not counted, and the labels read like "x 3".
    /// </summary>
    private void UpdateBlockStarState()
    {
        int star1Num = 0, star2Num = 0, star3Num = 0;
        foreach(var item in TSingleton<GameDataMgr>.S.GetBlockData().blockItemDatas)
        {
            if(item.starLevel == 1 && item.isUnlocked)
            {
                star1Num++;
            }
            else if(item.starLevel == 2 && item.isUnlocked)
            {
                star2Num++;
            }
            else if(item.starLevel == 3 && item.isUnlocked)
            {
                star3Num++;
            }
        }
        m_Star1BlockCountText.text = "x " + star1Num;
        m_Star2BlockCountText.text = "x " + star2Num;
        m_Star3BlcokCountText.text = "x " + star3Num;
    }

    private void TryToAddNewBlock()
    {
        // Block ids count up from 1001, so the highest unlocked id maps to a 1-based position; id
        // 1010 gives maxUnlockedIndex 10.
        int maxUnlockedIndex = m_BlockData.GetMaxUnlockedBlockId() - Define.BLOCK_START_ID + 1;
        // Created items still ahead of the highest unlocked block. With 15 created and index 13,
        // two are left.
        int curRemainBlocks = m_CreatedCount - maxUnlockedIndex;
        // When fewer than LOADBLOCK_TRIGGER are left, up to five more items are created. The count
        // is clamped to MAX_BLOCK_NUM, saved to the block data and the layout is rebuilt.
        if (curRemainBlocks < Define.LOADBLOCK_TRIGGER)
        {
            int wantAddBlockNum = Define.MAX_BLOCK_NUM - m_CreatedCount;
            if(wantAddBlockNum < 0)
            {
                wantAddBlockNum = 0;
                return;
            }
            m_ListView.InitItems(Mathf.Min(wantAddBlockNum, 5));
            m_CreatedCount += Mathf.Min(wantAddBlockNum, 5);
            m_CreatedCount = Mathf.Min(m_CreatedCount, Define.MAX_BLOCK_NUM);

            m_BlockData.SetCreateCount(m_CreatedCount);
            m_VerticalLayout.RebuildChild();
        }
    }

    /// <summary>
    /// The current mission's percent is shown with one decimal, so 0.4567 reads "45.7%". This runs
    /// on every Update refresh, so while a mission sits at 100% or more the two task buttons shake
    /// again on each refresh and the mark stays on. Once every mission is done, both labels stay
    /// blank and the mark stays visible.
    /// </summary>
    private void CheckMissionComplete()
    {
        m_MissionProgressText.text = (TSingleton<MissionMgr>.S.GetCurMissionItem().percent * 100).ToString("F1") + "%";
        m_MissionProgressText2.text = (TSingleton<MissionMgr>.S.GetCurMissionItem().percent * 100).ToString("F1") + "%";
        if (TSingleton<MissionMgr>.S.GetCurMissionItem().percent >= 1 && !m_MissionData.allComplete)
        {
            m_TaskBtn.transform.DOShakePosition(0.5f, 5, 10, 0);
            m_MissionProgressText.text = string.Empty;
            m_MissionProgressText2.text = string.Empty;
            m_ProgressMark.enabled = true;
            m_TaskBtn2.transform.DOShakePosition(0.5f, 5, 10, 0);
        }
        else
        {
            m_ProgressMark.enabled = false;
        }
        if(m_MissionData.allComplete)
        {
            m_MissionProgressText.text = string.Empty;
            m_MissionProgressText2.text = string.Empty;
            m_ProgressMark.enabled = true;
        }
    }
    #endregion

#region for test

    private void Update()
    {
        // Nothing is drawn until Init has cached the player data.
        if(m_PlayerData == null)
        {
            return;
        }
        m_UpdateTime += Time.deltaTime;
        if (m_UpdateTime > m_UpdateInterval)
        {
            m_LevelText.text = m_PlayerData.level.ToString();
            // The timer is reset to 0, dropping any overshoot, so refreshes come slightly more
            // than half a second apart.
            m_UpdateTime = 0;
            m_MoneyText.text = StringHelper.FormatBigMoney(m_PlayerData.GetCoinNum());
            m_MoneyPerSecText.text = StringHelper.FormatBigMoney(TSingleton<GameDataMgr>.S.GetBlockData().GetTotalCoinIncreaseSpeed()) + "/s";
            m_DiamondText.text = StringHelper.FormatBigMoney(m_PlayerData.GetDiamondNum());
            // At the cap the bars stay full.
            if(m_PlayerData.level >= Define.PLAYER_MAX_LEVEL)
            {
                m_ProgressImage.fillAmount = 1;
                m_TreasureBoxProgressImage.fillAmount = 1;
            }
            else
            {
                // The fill is the current exp over the level span, so 150 exp with a span of 600
                // gives 0.25.
                m_ProgressImage.fillAmount = (float)m_PlayerData.GetExp() / levelUpNeedExp;
                m_TreasureBoxProgressImage.fillAmount = (float)m_PlayerData.GetExp() / levelUpNeedExp;
            }

            CheckMissionComplete();
        }
        // Key 1 runs UnlockAll and key 5 opens TipPanel.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            UnlockAll();
        }
		if (Input.GetKeyDown(KeyCode.Alpha5))
		{
			TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.TipPanel);
		}

        // Button visibility follows the highest unlocked block id against the two trigger ids.
        // activeSelf is checked first so SetActive is called only when the state actually changes.
        // This check can override the buttons that MainGamePanelABTest turned on.
        if(m_ShouldCheckTutorial && m_StartCheckTutorial)
        {
            var maxUnlockedBlockId = TSingleton<GameDataMgr>.S.GetBlockData().GetMaxUnlockedBlockId();
            var taskBtnActive = maxUnlockedBlockId >= Define.TASK_TUTORIAL_TRIGGER_BLOCK_ID;
            if (taskBtnActive)
            {
                if (!m_TaskBtn.gameObject.activeSelf)
                {
                    m_TaskBtn.gameObject.SetActive(true);
                }
            }
            else
            {
                if (m_TaskBtn.gameObject.activeSelf)
                {
                    m_TaskBtn.gameObject.SetActive(false);
                }
            }

            var talentBtnActive = maxUnlockedBlockId >= Define.TALENT_TUTORIAL_TRIGGER_BLOCK_ID;
            if (talentBtnActive)
            {
                if (!m_TalentBtn.gameObject.activeSelf)
                {
                    m_TalentBtn.gameObject.SetActive(true);
                }
            }
            else
            {
                if (m_TalentBtn.gameObject.activeSelf)
                {
                    m_TalentBtn.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Creates the field items that are still missing up to MAX_BLOCK_NUM, then unlocks every
    /// FieldItemView under the panel. For example, with 20 created and a cap of 30, InitItems gets
    /// 10. m_CreatedCount becomes at least the cap before it is saved.
    /// </summary>
    public void UnlockAll()
    {
        m_ListView.InitItems(Mathf.Max(Define.MAX_BLOCK_NUM - m_CreatedCount, 0));
        m_CreatedCount = Mathf.Max(m_CreatedCount, Define.MAX_BLOCK_NUM);
        m_BlockData.SetCreateCount(m_CreatedCount);
        m_VerticalLayout.RebuildChild();
        FieldItemView[] fieldItemViews = GetComponentsInChildren<FieldItemView>();
        foreach(var item in fieldItemViews)
        {
            item.UnlockField();
        }
    }

    #endregion
}

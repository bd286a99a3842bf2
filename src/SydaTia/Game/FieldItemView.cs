/*
 * Runs one block row in a field list. SetItem reads the block's saved data, caches sprites and
 * formatted strings, loads the block's content prefab, and chooses the locked or unlocked look.
 * The two buttons call m_UpgradeBtnAction and m_UnlockBtnAction. UpdateUI repoints these at one of
 * the actions InitAction built, so the same button can upgrade, open an upgrade or reset panel,
 * unlock with coins, or play an ad. Each action changes m_Data and then calls UpdateUI, and the
 * shared event system triggers further refreshes. AbTestActor flags, read once in SetItem, switch
 * the locked and unlocked views between two layouts.
 */
using DG.Tweening;
using Ixberex;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class FieldItemView : ItemView
    {
        [SerializeField] GameObject m_BlockNameObj;
        [SerializeField] Text m_BlockNameText;
        [SerializeField] Text m_UnlockTipText;
        [SerializeField] Button m_UpgradeBtn;
        [SerializeField] Button m_UnlockBtn;
        [SerializeField] Transform m_UnlockedObj;
        [SerializeField] Transform m_LockedObj;
        [SerializeField] Text m_UnlockDescribeText;
        [SerializeField] Text m_UpgradeBtnText;
        [SerializeField] Text m_UnlockBtnText;
        [SerializeField] Text m_IncomeText;
        [SerializeField] Text m_LevelText;
        [SerializeField] Image m_BlockIcon;
        [SerializeField] Image m_FillImage;
        [SerializeField] Transform m_Star2Trans;
        [SerializeField] Transform m_Star3Trans;
        [SerializeField] Image m_BlockBg;
        [SerializeField] Image m_BtnIcon;
        [SerializeField] RectTransform m_EvolveArrow;
        [SerializeField] Image m_LockImg;
        [SerializeField] GameObject m_TipObj;
        [SerializeField] Text m_CostText;
        [SerializeField] Image m_CostIcon;
        //解锁引导
        [SerializeField] GameObject m_UnlockSystemTip;
        [SerializeField] Image m_UnlockSystemTipIcon;
        [SerializeField] Text m_UnlockSystemTipContent;

        public Text m_AddIncomeText;

        /// <summary>
        /// The action the upgrade button currently runs. When it is null, a click does nothing, not
        /// even the click sound. UpdateUI reassigns it on every refresh.
        /// </summary>
        private Action m_UpgradeBtnAction;
        private Action m_UnlockBtnAction;
        /// <summary>
        /// The actions below are built once by InitAction and never replaced. Only the two button
        /// fields above change with the block's state.
        /// </summary>
        private Action m_UpgradeAction;
        private Action m_ResetAction;
        private Action m_MaxAction;
        private Action m_UnlockAction;
        private Action m_AdUnlockAction;

        private BlockData.BlockItemData m_Data;

        private BlockContent m_Block;

        /// <summary>
        /// Cached by SetItem. Under the unlocked-layout flag, the upgrade background and reset
        /// sprites are swapped for variant ones, and that upgrade sprite is also used on the unlock
        /// button.
        /// </summary>
        private Sprite m_AdIconSprite;
        private Sprite m_MoneySprite;
        private Sprite m_MoneyNotEnoughBtnSprite;
        private Sprite m_UpgradeBtnBgSprite;
        private Sprite m_MoneyBtnBgSprite;
        private Sprite m_ResetBtnSprite;

        /// <summary>
        /// UpdateUnlockedUI reads these cached strings instead of recomputing them. HandleEvent
        /// refreshes them when OnBlockUpgraded or OnBlockReseted names this block, and refreshes
        /// the cost on OnUpgradeCostRefreshed.
        /// </summary>
        private string m_IncomeStr;
        private string m_LevelStr;
        private string m_UpgradeCostStr;
        /// <summary>
        /// Computed once in SetItem and never refreshed afterwards.
        /// </summary>
        private string m_UnlockCostStr;

        /// <summary>
        /// Cached layout flag for the always-show-upgrade-panel test. m_UpgradeAction queries
        /// AbTestActor again on each click instead of reading this field.
        /// </summary>
        bool m_ShowUpgradePanel;

        /// <summary>
        /// Fetched from this same GameObject. It is only used behind m_IsUnlockUIChange or
        /// m_IsLockedUIChange, so the component is needed only when one of those flags is on.
        /// </summary>
        private FieldItemViewAB m_ItemAB;
        private bool m_IsUnlockUIChange;
        private bool m_IsLockedUIChange;
        [SerializeField] GameObject m_OldObj;
        [SerializeField] GameObject m_ABTestObj;
        [SerializeField] Image m_UnlockBtnImg;

        [SerializeField] GameObject m_LockedOldObj;
        [SerializeField] GameObject m_LockedABTestObj;


        /// <summary>
        /// The steps run in a set order. The flags and sprites come first because the state methods
        /// read them. m_Data must be loaded before the strings are cached. The actions must exist
        /// before UpdateUI assigns them to the buttons. The content must be loaded before
        /// ShowUnlockedState reveals its container.
        /// </summary>
        public override void SetItem(int id)
        {
            m_IsLockedUIChange = AbTestActor.IsLockedItemChanged();
            m_IsUnlockUIChange = AbTestActor.IsUnlockedItemChanged();

            m_MoneySprite = SpriteLoader.S.GetSpriteByName("game_Gold_icon_1");
            m_MoneyNotEnoughBtnSprite = SpriteLoader.S.GetSpriteByName("game_Button_1_bg");
            m_MoneyBtnBgSprite = SpriteLoader.S.GetSpriteByName("game_Button_3");
            m_AdIconSprite = SpriteLoader.S.GetSpriteByName("ad_icon");
            m_UpgradeBtnBgSprite = SpriteLoader.S.GetSpriteByName("game_Button_2");
            m_ResetBtnSprite = SpriteLoader.S.GetSpriteByName("ui_money_yellowBG");

            // The unlocked-layout variant replaces the upgrade-button background and the
            // reset-button sprite that were just loaded.
            if (m_IsUnlockUIChange)
            {
                m_UpgradeBtnBgSprite = SpriteLoader.S.GetSpriteByName("game_Button_3_ab");
                m_ResetBtnSprite = SpriteLoader.S.GetSpriteByName("game_Button_5_ab");
            }

            m_ItemAB = this.GetComponent<FieldItemViewAB>();

            m_ShowUpgradePanel = AbTestActor.IsInUpgradePanelAlwaysShowTest();

            // Names the GameObject after the id, so id 7 becomes "block7".
            transform.name = "block" + id;
            m_Data = GameDataMgr.S.GetGameData().blockData.GetBlockItemData(id);

            // Builds the per-second income text: the formatted amount followed by "/s".
            m_IncomeStr = m_Data.GetIncomePerSec().FormatBigMoney() + "/s";
            m_LevelStr = "等级" + m_Data.upgradeLevel.ToString();

            m_UpgradeCostStr = m_Data.GetUpgradeCost().FormatBigMoney();
            m_UnlockCostStr = TDBlockConfigTable.GetUnlockCoinCost(m_Data.blockId).FormatBigMoney();

            // InitAction must run before RegistEvent and UpdateUI, because the click listeners
            // call the button action fields, and UpdateUI fills those fields from the actions
            // built here.
            InitAction();

            RegistEvent();

            // LoadContent parents the block's content under m_UnlockedObj, so showing or hiding
            // that container shows or hides the content.
            LoadContent(id);

            if (m_Data.isUnlocked)
            {
                ShowUnlockedState();
            }
            else
            {
                // A locked block's content stays hidden, so its workers earn nothing.
                m_UnlockedObj.gameObject.SetActive(false);
                // The locked-layout variant hides the classic locked object, shows the variant
                // one, and replaces the name label with a numbered area label.
                if (m_IsLockedUIChange)
                {
                    m_LockedOldObj.SetActive(false);
                    m_LockedABTestObj.SetActive(true);

                    // The area number counts from BLOCK_START_ID. A blockId two above the start id
                    // gives 2 + 1 = 3, which formats as "03".
                    m_ItemAB.BlockNameText.text = "区域 " + (m_Data.blockId - Define.BLOCK_START_ID + 1).ToString("00");
                    m_UnlockBtn.transform.localPosition = new Vector3(0, -45f);

                    SpriteLoader.S.ResetImageSprite("market_suo_ab", m_BlockBg);

                    m_BlockNameObj.SetActive(false);
                }
                else
                {
                    SpriteLoader.S.ResetImageSprite("market_lock2", m_BlockBg);
                }

                // Only the block right after the highest unlocked one goes further than the plain
                // lock background. If the max unlocked id is 4, block 5 qualifies and block 6 does
                // not.
                int maxUnlockId = GameDataMgr.S.GetBlockData().GetMaxUnlockedBlockId();
                if (maxUnlockId == m_Data.blockId - 1)
                {
                    TryToShowLockedState();
                }
            }

            // The icon name comes from the lowercased block type, so "Casino" becomes
            // "block_casino". The unlocked-layout variant uses the config's cargoImage name
            // instead.
            string blockIconName = "block_" + TDBlockConfigTable.GetData(m_Data.blockId).blockType.ToLower();
            if(m_IsUnlockUIChange)
            {
                blockIconName = TDBlockConfigTable.GetData(m_Data.blockId).cargoImage;
            }
            
            SpriteLoader.S.ResetImageSprite(blockIconName, m_BlockIcon);
            // The name key uses the same two-digit index as the area label, for example
            // "BlockName_03".
            m_BlockNameText.text = TDLanguageTable.Get("BlockName_" + (m_Data.blockId - Define.BLOCK_START_ID + 1).ToString("00"));

            // In panel mode the cost is never shown on the button. UpdateUnlockedUI later skips
            // re-enabling the cost icon and the left alignment while this flag is set.
            if (m_ShowUpgradePanel)
            {
                m_CostText.enabled = false;
                m_CostIcon.enabled = false;
                m_UpgradeBtnText.fontSize = 30;
                m_UpgradeBtnText.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, 156);
                m_UpgradeBtnText.alignment = TextAnchor.MiddleCenter;
                m_UpgradeBtnText.text = "升级";
            }

            // 引导
            if (AbTestActor.IsTutorialChanged() && !m_Data.isUnlocked)
            {
                if (m_Data.blockId == Define.BUNNY_GIRL_TUTORIAL_TRIGGER_BLOCK_ID)
                {
                    m_UnlockSystemTip.gameObject.SetActive(true);
                    m_UnlockSystemTipIcon.sprite = SpriteLoader.S.GetSpriteByName("tell_icon");
                    m_UnlockSystemTipContent.text = TDLanguageTable.Get("BlockPanel_UnlockTelephone");
                }
                else if (m_Data.blockId == Define.SUPER_UPGRADE_TUTORIAL_TRIGGER_BLOCK_ID)
                {
                    m_UnlockSystemTip.gameObject.SetActive(true);
                    m_UnlockSystemTipIcon.sprite = SpriteLoader.S.GetSpriteByName("game_up_1");
                    m_UnlockSystemTipContent.text = TDLanguageTable.Get("BlockPanel_UnlockSuperupgrade");
                }
                else if(m_Data.blockId == Define.TALENT_TUTORIAL_TRIGGER_BLOCK_ID)
                {
                    m_UnlockSystemTip.gameObject.SetActive(true);
                    m_UnlockSystemTipIcon.sprite = SpriteLoader.S.GetSpriteByName("kill_icon_1");
                    m_UnlockSystemTipContent.text = TDLanguageTable.Get("BlockPanel_UnlockSkill");
                }
                else if(m_Data.blockId == Define.TASK_TUTORIAL_TRIGGER_BLOCK_ID)
                {
                    m_UnlockSystemTip.gameObject.SetActive(true);
                    m_UnlockSystemTipIcon.sprite = SpriteLoader.S.GetSpriteByName("task_icon_1");
                    m_UnlockSystemTipContent.text = TDLanguageTable.Get("BlockPanel_UnlockMission");
                }
            }

            // Fills texts, the button action and button look for the state chosen above.
            UpdateUI();
        }

        /// <summary>
        /// Meant to run once per view, because every call adds another click listener to each
        /// button.
        /// </summary>
        private void RegistEvent()
        {
            m_UpgradeBtn.onClick.AddListener(() =>
            {
                OnUpgradeBtnClick();
            });

            m_UnlockBtn.onClick.AddListener(() =>
            {
                OnUnlockBtnClick();
            });

            // All seven event ids go to the same HandleEvent, which switches on the id.
            TSingleton<EventSystem>.S.Register(EventID.OnAddCoinNum, HandleEvent);
            TSingleton<EventSystem>.S.Register(EventID.OnBlockUnlocked, HandleEvent);
            TSingleton<EventSystem>.S.Register(EventID.OnBossDead, HandleEvent);
            TSingleton<EventSystem>.S.Register(EventID.OnPlayerLevelUp, HandleEvent);
            TSingleton<EventSystem>.S.Register(EventID.OnBlockReseted, HandleEvent);
            TSingleton<EventSystem>.S.Register(EventID.OnBlockUpgraded, HandleEvent);
            TSingleton<EventSystem>.S.Register(EventID.OnUpgradeCostRefreshed, HandleEvent);
        }

        /// <summary>
        /// Removes the same seven registrations, so the shared event system stops calling into a
        /// destroyed view.
        /// </summary>
        private void OnDestroy()
        {
            TSingleton<EventSystem>.S.UnRegister(EventID.OnAddCoinNum, HandleEvent);
            TSingleton<EventSystem>.S.UnRegister(EventID.OnBlockUnlocked, HandleEvent);
            TSingleton<EventSystem>.S.UnRegister(EventID.OnBossDead, HandleEvent);
            TSingleton<EventSystem>.S.UnRegister(EventID.OnPlayerLevelUp, HandleEvent);
            TSingleton<EventSystem>.S.UnRegister(EventID.OnBlockReseted, HandleEvent);
            TSingleton<EventSystem>.S.UnRegister(EventID.OnBlockUpgraded, HandleEvent);
            TSingleton<EventSystem>.S.UnRegister(EventID.OnUpgradeCostRefreshed, HandleEvent);
        }

        /// <summary>
        /// The prefab name is the block type plus "_Content", for example "Casino_Content".
        /// Resetting scale, rotation and 3D anchored position makes the content sit exactly at its
        /// container's origin. Init passes this view to the content.
        /// </summary>
        protected override void LoadContent(int id)
        {
            string contentName = TDBlockConfigTable.GetData(id).blockType + "_Content";
            GameObject go = TMonoSingleton<FieldScrollView>.S.LoadContent(id, contentName, m_UnlockedObj);
            RectTransform rect = go.GetComponent<RectTransform>();
            rect.localScale = new Vector3(1, 1, 1);
            rect.localEulerAngles = Vector3.zero;
            rect.anchoredPosition3D = Vector3.zero;
            m_Block = go.GetComponent<BlockContent>();
            m_Block.Init(id, this);
        }

        private void InitAction()
        {
            // Upgrade clicks take one of three paths, in this priority. Under the always-show
            // test, PopUpgradePanel opens and calls DoUpgrade through its registered event.
            // Otherwise, when the next super upgrade is ready and enough direct clicks have built
            // up, PopSuperUpgradePanel opens. Otherwise the block upgrades directly if it is
            // affordable. If none of these apply, the click only plays its sound.
            m_UpgradeAction = () =>
              {
                  if (AbTestActor.IsInUpgradePanelAlwaysShowTest())
                  {
                      UIMgr.S.OpenTopPanel(UIID.PopUpgradePanel, panel =>
                      {
                          ((PopUpgradePanel)panel).RegisterUpgradeEvent(DoUpgrade);

                          ((PopUpgradePanel)panel).RegisterCloseEvent(() =>
                          {
                              // Closing the panel sends OnGuideReset so the guide can pick up
                              // again.
                              TSingleton<EventSystem>.S.Send(EventID.OnGuideReset);
                          });
                      }, m_Data);

                      return;
                  }

                  if (TSingleton<GameDataMgr>.S.GetBlockData().CheckNextSupReady() && TMonoSingleton<GameplayMgr>.S.UpgradeClickEnough())
                  {
                      UIMgr.S.OpenTopPanel(UIID.PopSuperUpgradePanel, panel =>
                      {
                          ((PopSuperUpgradePanel)panel).RegisterUpgradeEvent(DoUpgrade);

                          ((PopSuperUpgradePanel)panel).RegisterCloseEvent(() =>
                          {
                              TSingleton<EventSystem>.S.Send(EventID.OnGuideReset);
                          });
                      }, m_Data);
                  }
                  else if (m_Data.CheckUpgradeEnable())
                  {
                      // Counts direct upgrades. UpgradeClickEnough reads this count to decide when
                      // the super-upgrade panel may appear.
                      TMonoSingleton<GameplayMgr>.S.upgradeClickCount++;
                      // Passing false means the current upgrade cost is charged.
                      DoUpgrade(false);
                      TMonoSingleton<EffectMgr>.S.ShowUIEffect("money_splash", m_UpgradeBtn.transform.position);

                      // Sends a guide reset only when all of these hold: the EnterMap guide is
                      // unfinished, the LevelUp guide is before EventLevelUpgrate, guides are
                      // shown, and this upgrade brought the block to the max level.
                      if (!TMonoSingleton<GuideMgr>.S.IsGuideFinish(GuideType.EnterMap) && TMonoSingleton<GuideMgr>.S.GetGuideLastStep(GuideType.LevelUp) < (int)GuideStep.EventLevelUpgrate &&
                      GameMgr.S.showGuide && m_Data.upgradeLevel >= Define.BLOCK_UPGRADE_LEVEL_MAX)
                      {
                          TSingleton<EventSystem>.S.Send(EventID.OnGuideReset);
                      }
                  }
              };

            // The reset panel calls DoReset through its close event, passing the diamond amount.
            m_ResetAction = () =>
              {
                  UIMgr.S.OpenTopPanel(UIID.PopResetPanel, panel =>
                  {
                      ((PopResetPanel)panel).RegisterCloseEvent(DoReset);
                  },
                  m_Data);
              };

            m_MaxAction = () =>
              {

              };

            m_UnlockAction = () =>
              {
                  DoUnlock();
              };

            // When no ad is ready, the click does nothing beyond its sound. DoAdWatched receives
            // the show result.
            m_AdUnlockAction = () =>
              {
                  if (TSingleton<AdsMgrExtend>.S.AdsIsReadyByName())
                  {
                      AdDisplayer.Builder()
                          .SetForceShow(true)
                          .SetOnAdShowResultCallback(DoAdWatched)
                          .SetPlacementID("MainReward")
                          .Show("AdUnlock");
                  }
              };
        }

        /// <summary>
        /// The sound plays only when an action is assigned, so a disabled button stays silent.
        /// </summary>
        private void OnUpgradeBtnClick()
        {
            if (m_UpgradeBtnAction != null)
            {
                AudioMgr.S.PlaySound("Sound_ButtonClick");
                m_UpgradeBtnAction();
            }
        }

        private void OnUnlockBtnClick()
        {
            if (m_UnlockBtnAction != null)
            {
                AudioMgr.S.PlaySound("Sound_ButtonClick");
                m_UnlockBtnAction();
            }
        }

        /// <summary>
        /// Reached through m_UnlockAction. SetMoneyUnlockUI assigns it only when the unlock is
        /// affordable, and SetAdUnlockUI assigns it once enough ads are watched.
        /// </summary>
        private void DoUnlock()
        {
            Log.i("unlock");
            DataAnalysisMgr.S.CustomEvent("BlockUnlock", m_Data.blockId.ToString() + "Unlock");
            // When enough ads have been watched, the unlock is free and no coin effect plays.
            bool isAdUnlock = m_Data.CheckWatchedAdEnough();
            if(!isAdUnlock)
            {
                // Adding the negated config cost deducts the unlock price from the player's coins.
                GameDataMgr.S.GetPlayerInfoData().AddCoinNum(-TDBlockConfigTable.GetUnlockCoinCost(m_Data.blockId));
                TMonoSingleton<EffectMgr>.S.ShowUIEffectInPanel("money_splash", m_UnlockBtn.transform.position, 1, transform, TMonoSingleton<UIMgr>.S.FindPanel(UIID.MainGamePanel).maxSortingOrder, null);
            }
            
            // The data is updated first, then the view and UI, and only then the event. Handlers
            // of OnBlockUnlocked, including the next block's view, then see the new max unlocked
            // id.
            m_Data.OnBlockUnlocked();
            ShowUnlockedState();
            UpdateUI();
            TSingleton<EventSystem>.S.Send(EventID.OnBlockUnlocked, m_Data.blockId);
            // Plays the "lm_1" spine animation. When it finishes, the TipPanel opens with this
            // block's id.
            TMonoSingleton<EffectMgr>.S.ShowSpineEffect("ResetEffectSpine", "lm_" + 1, transform.position + new Vector3(0, 0.3f, 0), transform, () =>
            {
                Log.i("show new obj !");
                TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.TipPanel, null,m_Data.blockId);
            }, false);
        }

        /// <summary>
        /// free skips the coin charge. rate is passed straight to OnBlockUpgraded.
        /// </summary>
        private void DoUpgrade(bool free, int rate = 1)
        {
            Log.i("upgrade");

            // The experience is read before OnBlockUpgraded changes the level, and it is captured
            // in a local. It is only granted when the trail effect completes.
            int upgradeExp = m_Data.GetExpWhenUpgrade();
            TMonoSingleton<EffectMgr>.S.ShowUIEffectInPanel("exp_Trail", transform.position, TMonoSingleton<EffectMgr>.S.expPos,
                0.6f, TMonoSingleton<UIMgr>.S.FindPanel(UIID.MainGamePanel).transform,
                  50, () =>
                  {
                      GameDataMgr.S.GetPlayerInfoData().AddExp(upgradeExp);
                  });
            if (!free)
            {
                // The cost is read before the level changes, so the player pays the current
                // level's price.
                GameDataMgr.S.GetPlayerInfoData().AddCoinNum(-m_Data.GetUpgradeCost());
            }

            // The counts before the upgrade are kept so the switch below can tell whether this
            // upgrade crossed a threshold.
            int oldFellowCount = m_Data.GetFellowCount(m_Data.upgradeLevel);
            int oldPlaceCount = m_Data.GetPlaceCount(m_Data.upgradeLevel);

            m_Data.OnBlockUpgraded(rate);

            Vector3 effectPos = m_IncomeText.transform.position;
            if(m_IsUnlockUIChange)
            {
                effectPos = m_ItemAB.IncomeText.transform.position;
            }
            TMonoSingleton<EffectMgr>.S.ShowUIEffect("valueup", effectPos, 0.7f);

            // The recruit effect depends on the block type. BlackMarket shows +1 only while the
            // place count rises and stays at most 6, so going from 6 to 7 shows nothing. Casino
            // shows +2 whenever the place count rises. Other types show +1 when the fellow count
            // rises.
            switch (TDBlockConfigTable.GetData(m_Data.blockId).blockType)
            {
                case "BlackMarket":
                    if (m_Data.GetPlaceCount() > oldPlaceCount && m_Data.GetPlaceCount() <= 6)
                    {
                        PlayAddGansterEffect(1, Vector3.zero);
                    }
                    break;

                case "Casino":
                    if (m_Data.GetPlaceCount() > oldPlaceCount)
                    {
                        PlayAddGansterEffect(2, Vector3.zero);
                    }
                    break;

                default:
                    if (m_Data.GetFellowCount(m_Data.upgradeLevel) > oldFellowCount)
                    {
                        PlayAddGansterEffect(1, Vector3.zero);
                    }
                    break;
            }

            // UpdateUI reads the cached strings, which HandleEvent refreshes on OnBlockUpgraded
            // for this block.
            UpdateUI();
        }

        /// <summary>
        /// Called when the reset panel closes. The spine clip name uses the star level after the
        /// reset, so a star level of 2 plays "lm_2". Diamonds are credited only when the amount is
        /// above zero, and only after their trail effect ends.
        /// </summary>
        private void DoReset(int diamondCount)
        {
            Log.i("reset");
            m_Data.OnBlockReset();
            UpdateUI();
            TMonoSingleton<EffectMgr>.S.ShowSpineEffect("ResetEffectSpine", "lm_" + m_Data.starLevel, transform.position + new Vector3(0, 0.3f, 0), transform);
            if (diamondCount > 0)
            {
                TMonoSingleton<EffectMgr>.S.ShowRewardTrailEffect("DiamondEffect", transform.position, TMonoSingleton<EffectMgr>.S.diamondPos,
                () =>
                {
                    GameDataMgr.S.GetPlayerInfoData().AddDiamondNum(diamondCount);
                });
            }
        }

        /// <summary>
        /// Counts an ad only if it was both shown and rewarded. UpdateUI may then turn the button
        /// into the unlock button when enough ads have been watched.
        /// </summary>
        private void DoAdWatched(bool isShowSuccess, bool isRewardSuccess, bool isClick, string rewardID)
        {
            if (isShowSuccess && isRewardSuccess)
            {
                Log.i("ad unlock");
                m_Data.OnWatchedUnlockAd();
                UpdateUI();
            }
        }

        /// <summary>
        /// Shows the content, hides the lock, and under the unlocked-layout flag swaps the classic
        /// layout for the variant.
        /// </summary>
        private void ShowUnlockedState()
        {
            m_UnlockedObj.gameObject.SetActive(true);
            m_LockedObj.gameObject.SetActive(false);

            if (m_IsUnlockUIChange)
            {
                m_OldObj.SetActive(false);
                m_ABTestObj.SetActive(true);

				m_LevelText.enabled = false;
            }

            // set up arrow anim
            m_EvolveArrow.DOLocalMoveY(15, 0.6f).SetRelative(true).SetLoops(-1, LoopType.Restart).SetEase(Ease.OutQuad);
        }

        /// <summary>
        /// Shows the next-to-unlock tip object, then decides whether the locked panel itself
        /// appears.
        /// </summary>
        private void TryToShowLockedState()
        {
            m_TipObj.SetActive(true);
            ShowLockedState();
        }

        /// <summary>
        /// Uses the boss check for the preceding block id. With no boss there, the lock background
        /// and locked panel appear. With a boss that has been killed, the same panel appears, but
        /// only the variant layout changes the background. With a boss still alive, nothing
        /// changes.
        /// </summary>
        private void ShowLockedState()
        {
            if (!TDBossConfigTable.CheckShouldCreateBoss(m_Data.blockId - 1))
            {
                if (m_IsLockedUIChange)
                {
                    SpriteLoader.S.ResetImageSprite("market_lock_bg_ab", m_BlockBg);
                }
                else
                {
                    SpriteLoader.S.ResetImageSprite("market_lock_bg", m_BlockBg);
                }

                m_UnlockedObj.gameObject.SetActive(false);
                m_LockedObj.gameObject.SetActive(true);
            }
            else if (GameDataMgr.S.GetBossData().IsBossKilled(m_Data.bossId))
            {
                if (m_IsLockedUIChange)
                {
                    SpriteLoader.S.ResetImageSprite("market_lock_bg_ab", m_BlockBg);
                }
                m_UnlockedObj.gameObject.SetActive(false);
                m_LockedObj.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Branches on the current unlock flag. Every action and most events refresh the row
        /// through here.
        /// </summary>
        private void UpdateUI()
        {
            if (m_Data.isUnlocked)
            {
                UpdateUnlockedUI();
            }
            else
            {
                UpdateLockedUI();
            }
        }

        private void UpdateLockedUI()
        {
            // While the guide is shown, the unlock button is restored to full scale and the lock
            // image is hidden.
            if (GameMgr.S.showGuide)
            {
                m_UnlockBtn.transform.localScale = Vector3.one;
                m_LockImg.gameObject.SetActive(false);
            }

            // Below the block's required level the button counts watched ads instead of coins.
            if (m_Data.CheckLevelUnlockEnable())
            {
                SetMoneyUnlockUI();
            }
            else
            {
                SetAdUnlockUI();
            }

            if (m_IsLockedUIChange)
            {
                // The progress is 1 once the unlock is affordable. Otherwise it is coins × 100
                // divided by cost in BigInteger, then divided by 100, so it is truncated to
                // hundredths. For example, 250 coins against a cost of 1000 gives 25000 / 1000 =
                // 25, which becomes 0.25.
                float progress = 0;
                if (m_Data.CheckUnlockEnable())
                {
                    progress = 1;
                }
                else
                {
                    progress = BigInteger.ToInt32((GameDataMgr.S.GetPlayerInfoData().GetCoinNum() * 100) / TDBlockConfigTable.GetUnlockCoinCost(m_Data.blockId)) / 100f;
                }

                m_ItemAB.UpdateUnlockProgress(progress);
            }
        }

        /// <summary>
        /// Labels the button with the cached unlock cost. When the unlock is affordable, the button
        /// gets the unlock action. When it is not, the action is cleared, the variant layout shows
        /// the not-enough sprite and the classic layout tints the button gray.
        /// </summary>
        private void SetMoneyUnlockUI()
        {
            m_UnlockDescribeText.text = string.Empty;
            m_UnlockBtnText.text = m_UnlockCostStr;

            if (m_Data.CheckUnlockEnable())
            {
                m_UnlockBtnAction = m_UnlockAction;

                if (m_IsLockedUIChange)
                {
                    m_UnlockBtnImg.sprite = m_UpgradeBtnBgSprite;
                }
                else
                {
                    m_UnlockBtn.GetComponent<Image>().color = Color.white;
                }
            }
            else
            {
                m_UnlockBtnAction = null;

                if (m_IsLockedUIChange)
                {
                    m_UnlockBtnImg.sprite = m_MoneyNotEnoughBtnSprite;
                }
                else
                {
                    m_UnlockBtn.GetComponent<Image>().color = Color.gray;
                }
            }
        }

        /// <summary>
        /// When enough ads have been watched, the hint and icon are cleared and the label is
        /// stretched 208 units from the left edge. The button then gets the unlock action.
        /// </summary>
        private void SetAdUnlockUI()
        {
            m_UnlockDescribeText.text = TDLanguageTable.Get("BlockPanel_UnlockADTip");
            m_BtnIcon.sprite = m_AdIconSprite;
            m_UnlockBtn.GetComponent<Image>().sprite = m_UpgradeBtnBgSprite;

            if (m_Data.CheckWatchedAdEnough())
            {
                m_UnlockDescribeText.text = string.Empty;
                m_UnlockBtnText.text = TDLanguageTable.Get("BlockPanel_UnlockBtnText");

                m_BtnIcon.enabled = false;
                m_UnlockBtnText.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, 208);
                m_UnlockBtnAction = m_UnlockAction;
            }
            else
            {
                // The label shows watched ads over the level shortfall. With 1 ad watched, a
                // required level of 12 and player level 10, it reads "1/2".
                m_UnlockBtnText.text = m_Data.GetWatchedAdCount() + "/" + (m_Data.GetUnlockRequiredLevel() - GameDataMgr.S.GetPlayerInfoData().level);

                m_UnlockBtnAction = m_AdUnlockAction;
            }
        }

        /// <summary>
        /// Shows one of three states. At max level and max star, it shows a max label, a
        /// transparent button, stops the pulse and returns early. At max level only, the button
        /// becomes a pulsing reset button and the arrow is shown. Otherwise it is an upgrade button
        /// with its cost.
        /// </summary>
        private void UpdateUnlockedUI()
        {
            if(m_IsUnlockUIChange)
            {
                m_ItemAB.IncomeText.text = m_IncomeStr;
            }

            m_LevelText.text = m_LevelStr;
            m_UnlockTipText.text = string.Empty;

            UpdateStarProgress();
            // In the variant layout, the second and third star images are turned on once the star
            // level reaches 2 or 3.
            if (m_Data.starLevel >= 2 && m_IsUnlockUIChange) m_ItemAB.SetStar2ImgShow();
            if (m_Data.starLevel >= 3 && m_IsUnlockUIChange) m_ItemAB.SetStar3ImgShow();

            if (m_Data.CheckLevelMax())
            {
                m_CostText.text = string.Empty;
                m_CostIcon.enabled = false;
                m_UpgradeBtnText.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, 156);
                m_UpgradeBtnText.alignment = TextAnchor.MiddleCenter;

                if (m_Data.CheckStarmax())
                {
                    m_UpgradeBtnAction = m_MaxAction;
                    // A fully transparent color hides the button image while the button object
                    // stays in place.
                    m_UpgradeBtn.GetComponent<Image>().color = new Color(0, 0, 0, 0);
                    m_UpgradeBtnText.text = TDLanguageTable.Get("BlockPanel_MaxText");
                    EnableUpgradeBtn(false);
                    return;
                }
                else
                {
                    m_UpgradeBtn.GetComponent<Image>().color = Color.white;
                    EnableUpgradeBtn(true, m_ResetBtnSprite);
                    m_UpgradeBtnAction = m_ResetAction;
                    m_UpgradeBtnText.fontSize = 30;
                    m_UpgradeBtnText.text = TDLanguageTable.Get("BlockPanel_ResetBtnText");
                }

                m_EvolveArrow.gameObject.SetActive(true);
            }
            else
            {
                m_CostText.text = m_UpgradeCostStr;

                // In panel mode these are skipped, which keeps the cost icon hidden and the label
                // at the larger size.
                if (!m_ShowUpgradePanel)
                {
                    m_CostIcon.enabled = true;
                    m_UpgradeBtnText.fontSize = 19;
                }
                
                m_UpgradeBtn.GetComponent<Image>().sprite = m_UpgradeBtnBgSprite;
                m_UpgradeBtnAction = m_UpgradeAction;

                if (m_IsUnlockUIChange)
                {
                    // Only the variant layout writes the level onto the button, for example
                    // "LV12".
                    m_UpgradeBtnText.text = "LV" + m_Data.upgradeLevel;
                }

                if (!m_ShowUpgradePanel)
                {
                    m_UpgradeBtnText.alignment = TextAnchor.MiddleLeft;
                    m_UpgradeBtnText.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, 122.32f);
                }

                // An affordable upgrade makes the button pulse. In the variant layout, an
                // unaffordable one stops the pulse and shows the not-enough sprite.
                if (m_Data.CheckUpgradeEnable())
                {
                    EnableUpgradeBtn(true);
                }
                else
                {
                    if (m_IsUnlockUIChange)
                    {
                        EnableUpgradeBtn(false, null, m_MoneyNotEnoughBtnSprite);
                    }
                }

                m_EvolveArrow.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The pulse sequence is created on first use and then reused through Restart and Pause.
        /// m_IsUpgradeInTween records whether it is currently running.
        /// </summary>
        private Sequence m_UpgradeBtnSeq;
        private bool m_IsUpgradeInTween;

        /// <summary>
        /// A sprite passed in is applied even when the pulse state does not change. The tween is
        /// only touched when the state flips. The pulse scales 1 to 0.9 to 1 over 0.8 seconds and
        /// repeats forever.
        /// </summary>
        private void EnableUpgradeBtn(bool enable, Sprite enableSprite = null, Sprite disableSprite = null)
        {
            if(enable)
            {
                if(enableSprite != null)
                {
                    m_UpgradeBtn.GetComponent<Image>().sprite = enableSprite;
                }

                if(m_IsUpgradeInTween)
                {
                    return;
                }
                m_IsUpgradeInTween = enable;

                if (m_UpgradeBtnSeq == null)
                {
                    m_UpgradeBtnSeq = DOTween.Sequence();
                    m_UpgradeBtnSeq.Append(m_UpgradeBtn.transform.DOScale(0.9f, 0.4f));
                    m_UpgradeBtnSeq.Append(m_UpgradeBtn.transform.DOScale(1f, 0.4f));
                    m_UpgradeBtnSeq.SetLoops(-1);
                }
                else
                {
                    m_UpgradeBtnSeq.Restart();
                }
                
            }
            else
            {
                if(disableSprite != null)
                {
                    m_UpgradeBtn.GetComponent<Image>().sprite = disableSprite;
                }

                if(!m_IsUpgradeInTween)
                {
                    return;
                }
                m_IsUpgradeInTween = enable;

                if (m_UpgradeBtnSeq != null)
                {
                    m_UpgradeBtnSeq.Pause();
                }
            }
        }

        private void UpdateStarProgress()
        {
            if(m_IsUnlockUIChange)
            {
                // The float cast avoids integer division. A level of 5 against a max of 20 would
                // give 0.25.
                m_ItemAB.UpdateStarProgress((float)m_Data.upgradeLevel / Define.BLOCK_UPGRADE_LEVEL_MAX, m_Data.upgradeLevel);
            }
        }

        private void HandleEvent(int id, params System.Object[] param)
        {
            switch ((EventID)id)
            {
                case EventID.OnAddCoinNum:
                    // The refresh is skipped only when the block is at max level and max star and
                    // the upgrade is unaffordable, because that view shows nothing that depends on
                    // coins.
                    if (!m_Data.CheckUpgradeEnable() && m_Data.CheckStarmax() && m_Data.CheckLevelMax())
                    {
                        // do nothing
                    }
                    else
                    {
                        UpdateUI();
                    }
                    break;
                case EventID.OnBlockUnlocked:
                    // An unlock anywhere may make this block the next one to unlock.
                    int maxUnlockId = GameDataMgr.S.GetBlockData().GetMaxUnlockedBlockId();
                    if (maxUnlockId == m_Data.blockId - 1)
                    {
                        TryToShowLockedState();
                    }

                    // For this event, param[0] is the unlocked block's id as an int.
                    int blockId = (int)param[0];
                    if (blockId == m_Data.blockId)
                    {
                        // Under the tutorial test, unlocking the super-upgrade trigger block tops
                        // coins up to exactly the upgrade cost. With a cost of 500 and 320 coins,
                        // it adds 180.
                        if (AbTestActor.IsTutorialChanged()
                            && m_Data.blockId == Define.SUPER_UPGRADE_TUTORIAL_TRIGGER_BLOCK_ID)
                        {
                            var currentCoinNum = GameDataMgr.S.GetPlayerInfoData().GetCoinNum();
                            if (currentCoinNum < m_Data.GetUpgradeCost())
                            {
                                GameDataMgr.S.GetPlayerInfoData().AddCoinNum(m_Data.GetUpgradeCost() - currentCoinNum);
                            }
                        }
                    }

                    if (blockId == m_Data.blockId)
                    {
                        m_UnlockSystemTip.gameObject.SetActive(false);
                    }
                    break;
                // Both a level-up and a boss death can meet the conditions ShowLockedState checks
                // for the next block.
                case EventID.OnPlayerLevelUp:
                case EventID.OnBossDead:
                    int maxId = GameDataMgr.S.GetBlockData().GetMaxUnlockedBlockId();
                    if (maxId == m_Data.blockId - 1)
                    {
                        TryToShowLockedState();
                    }
                    break;
                case EventID.OnBlockUpgraded:
                case EventID.OnBlockReseted:
                    // Here param[0] is the changed block's data. The cached strings are rebuilt
                    // from this view's own m_Data, but the UI is not redrawn in this handler.
                    BlockData.BlockItemData data = (BlockData.BlockItemData)param[0];
                    if (data.blockId == m_Data.blockId)
                    {
                        m_IncomeStr = m_Data.GetIncomePerSec().FormatBigMoney() + "/s";
                        m_LevelStr = "LV " + m_Data.upgradeLevel.ToString();
                        m_UpgradeCostStr = m_Data.GetUpgradeCost().FormatBigMoney();
                    }
                    break;
                case EventID.OnUpgradeCostRefreshed:
                    {
                        m_UpgradeCostStr = m_Data.GetUpgradeCost().FormatBigMoney();
                        // The cost text is written directly only below max level, because the
                        // max-level views keep it empty.
                        if (!m_Data.CheckLevelMax())
                        {
                            m_CostText.text = m_UpgradeCostStr;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Spawns the recruit popup from UILoader, parents it to this row, and labels it "+" plus
        /// the count, so 2 shows "+2".
        /// </summary>
        protected void PlayAddGansterEffect(int count, Vector3 pos)
        {
            var addGanster = TSingleton<UILoader>.S.SpawnAddGanster();
            addGanster.transform.SetParent(transform);
            CoinReward coinReward = addGanster.GetComponent<CoinReward>();
            coinReward.ShowAddGansterEffect(pos, "+" + count);
        }

        /// <summary>
        /// Unlocks the block and refreshes the view without charging coins, sending analytics,
        /// playing effects or sending OnBlockUnlocked.
        /// </summary>
        public void UnlockField()
        {
            m_Data.OnBlockUnlocked();
            ShowUnlockedState();
            UpdateUI();
        }
    }
}

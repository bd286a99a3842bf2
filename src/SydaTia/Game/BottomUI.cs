/*
 * Wires the game screen's bottom bar. Init hooks five buttons so that each logs an analytics
 * event, plays a click sound and opens its panel. It then subscribes to two events that drive the
 * speed-up countdown label. After Init, and only if the tutorial check passed at that moment,
 * Update polls the highest unlocked block about twice a second and enables or greys out the task
 * and talent buttons against two block-id thresholds. The countdown label starts hidden: a refresh
 * event shows it with a formatted time, and a money slow-down event hides it.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class BottomUI : MonoBehaviour
    {
        [SerializeField]
        private Button m_TalentBtn;

        [SerializeField]
        private Button m_ShopBtn;

        [SerializeField]
        private Button m_TaskBtn;

        [SerializeField]
        private Button m_SettingBtn;

        [SerializeField]
        private Button m_DoubleSpeedBtn;

        [SerializeField]
        private Text m_DoubleSpeedCountText;

        private int m_MoneySpeedUpTime;

        private MissionData m_MissionData;

        private bool m_ShouldCheckTutorial;

        private bool m_StartCheckTutorial;

        private float m_CheckTutorialTime;

        private float m_CheckTutorialInterval = 0.5f; //how often to check the block id

        private Image m_TaskBtnImage;
        private Image m_TalentBtnImage;

        /// <summary>
        /// Must run before the bar is used. Until then the buttons have no listeners, and
        /// m_StartCheckTutorial stays false, so Update does nothing. Calling it twice adds every
        /// button listener a second time.
        /// </summary>
        public void Init()
        {
            m_MissionData = TSingleton<GameDataMgr>.S.GetMissionData();

            m_TalentBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("Main_ui_button_click", null);
                TMonoSingleton<AudioMgr>.S.PlaySound("Sound_ButtonClick");
                TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.TalentPanel, null);
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("TalentClick", null);
            });

            m_ShopBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("Main_ui_button_click", null);
                TMonoSingleton<AudioMgr>.S.PlaySound("Sound_ButtonClick");
                TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.ShopPanel, null);
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("ShopClick", null);
            });

            m_TaskBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("Main_ui_button_click", null);
                TMonoSingleton<AudioMgr>.S.PlaySound("Sound_ButtonClick");
                TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.TaskPanel, null);
            });

            m_SettingBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("Main_ui_button_click", null);
                TMonoSingleton<AudioMgr>.S.PlaySound("Sound_ButtonClick");
                TMonoSingleton<UIMgr>.S.OpenPanel(UIID.SettingPanle);
            });

            m_DoubleSpeedBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("Main_ui_button_click", null);
                TMonoSingleton<AudioMgr>.S.PlaySound("Sound_ButtonClick");
                TMonoSingleton<UIMgr>.S.OpenPanel(UIID.SpeedUpPanel);
            });

            // Stays hidden until an OnRefreshSpeedUpTime event supplies a time to show.
            m_DoubleSpeedCountText.gameObject.SetActive(false);

            TSingleton<EventSystem>.S.Register((int)EventID.OnMoneySpeedDown, HandleEvent);
            TSingleton<EventSystem>.S.Register((int)EventID.OnRefreshSpeedUpTime, HandleEvent);

            // The A/B result is read only once, here. If it is false, the task and talent buttons
            // keep their authored state for the life of this component.
            m_ShouldCheckTutorial = AbTestActor.IsTutorialChanged();
            m_StartCheckTutorial = true;
            m_TaskBtnImage = m_TaskBtn.GetComponent<Image>();
            m_TalentBtnImage = m_TalentBtn.GetComponent<Image>();
        }

        private void Update()
        {
            if (m_ShouldCheckTutorial && m_StartCheckTutorial)
            {
                // Frame time accumulates until it passes the interval; at about 60 fps that is
                // around the 30th frame. The timer then restarts from zero, dropping any
                // overshoot.
                m_CheckTutorialTime += Time.deltaTime;
                if (m_CheckTutorialTime > m_CheckTutorialInterval)
                {
                    m_CheckTutorialTime = 0;
                    int maxUnlockedId = TSingleton<GameDataMgr>.S.GetBlockData().GetMaxUnlockedBlockId();
                    // At or above the threshold block the task button is clickable and white;
                    // below it, the button is disabled and grey. The enabled checks stop the color
                    // being reassigned on every poll.
                    bool shouldShowTaskTutorial = maxUnlockedId >= Define.TASK_TUTORIAL_TRIGGER_BLOCK_ID;
                    if (shouldShowTaskTutorial)
                    {
                        if (!m_TaskBtn.enabled)
                        {
                            m_TaskBtn.enabled = true;
                            m_TaskBtnImage.color = Color.white;
                        }
                    }
                    else if (m_TaskBtn.enabled)
                    {
                        m_TaskBtn.enabled = false;
                        m_TaskBtnImage.color = Color.grey;
                    }

                    // The talent button follows the same rule with its own threshold, so either
                    // button may unlock first.
                    bool shouldShowTalentTutorial = maxUnlockedId >= Define.TALENT_TUTORIAL_TRIGGER_BLOCK_ID;
                    if (shouldShowTalentTutorial)
                    {
                        if (!m_TalentBtn.enabled)
                        {
                            m_TalentBtn.enabled = true;
                            m_TalentBtnImage.color = Color.white;
                        }
                    }
                    else if (m_TalentBtn.enabled)
                    {
                        m_TalentBtn.enabled = false;
                        m_TalentBtnImage.color = Color.grey;
                    }
                }

            }
        }

        /// <summary>
        /// Receives both registered events and ignores any other id.
        /// </summary>
        private void HandleEvent(int id, params object[] param)
        {
            switch (id)
            {
                case (int)EventID.OnMoneySpeedDown:
                    {
                        m_DoubleSpeedCountText.gameObject.SetActive(false);
                    }
                    break;
                case (int)EventID.OnRefreshSpeedUpTime:
                    {
                        // param[0] must be a boxed int, or this cast throws. DigitMgr formats the
                        // value as the countdown text.
                        int speedtime = (int)param[0];

                        m_DoubleSpeedCountText.gameObject.SetActive(true);
                        m_DoubleSpeedCountText.text = TSingleton<DigitMgr>.S.GetCountDownBySum(speedtime);
                    }
                    break;
            }
        }
    }
}

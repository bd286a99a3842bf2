/*
 * Shows the current mission from MissionMgr with its description, progress and diamond reward, and
 * all wiring is done once in OnUIInit. Confirming marks the mission done and flies a diamond
 * effect toward the balance, crediting the reward when the effect arrives. It then loads the next
 * mission: a clone of the task card drops away while the real card scales back in. Once mission
 * data reports everything complete, the task body is hidden and a completion message is shown
 * instead. The diamond label is polled every frame.
 */
using DG.Tweening;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
using static SydaTia.Game.TDMissionConfigTable;
using SydaTia.Game;

public class TaskPanel : AbstractAnimPanel
{
    [SerializeField]
    private Text m_TitleText;
    [SerializeField]
    private Text m_TaskDescribeText;
    [SerializeField]
    private Button m_ConfirmBtn;
    [SerializeField]
    private Button m_CloseBtn;
    [SerializeField]
    private Image m_ProgressImg;
    [SerializeField]
    private Text m_ProgressText;
    [SerializeField]
    private Text m_RewardText;
    [SerializeField]
    private Text m_AllCompleteText;
    [SerializeField]
    private GameObject m_TaskBody;
    [SerializeField]
    private Text m_DiamondText;
    [SerializeField]
    private GameObject m_TaskCopy;

    MissionItem m_MissionItem;
    PlayerInfoData m_PlayerData;

    protected override void OnUIInit()
    {
        base.OnUIInit();
        m_PlayerData = TSingleton<GameDataMgr>.S.GetPlayerInfoData();
        m_CloseBtn.onClick.AddListener(() => { HideSelfWithAnim(); });
        UpdateData();
        // If every mission is already complete at init, this return also skips attaching the
        // confirm listener.
        if (CheckLastMission()) return;

        UpdateUI();

        m_ConfirmBtn.onClick.AddListener(() => 
        {
            TMonoSingleton<AudioMgr>.S.PlaySound("Sound_LevelUp");
            TSingleton<GameDataMgr>.S.GetMissionData().OnMissionDone(m_MissionItem.id);
            // The reward is copied into a local because UpdateData below replaces m_MissionItem
            // before the effect callback runs. The copy ensures the finished mission's reward is
            // credited.
            int reward = m_MissionItem.reward;
            TMonoSingleton<EffectMgr>.S.ShowRewardTrailEffect("DiamondEffect", transform.position,
             m_DiamondText.transform.position, () => 
            {
                // Diamonds are added only when the trail effect finishes, not at the moment of the
                // click.
                TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddDiamondNum(reward);
            });
            UpdateData();
            if (CheckLastMission()) return;
            // The clone is made before UpdateUI, so it keeps the card as it was. Over 0.5 s it
            // moves to 1000 units below the panel's local y, then it is destroyed.
            GameObject go = Instantiate(m_TaskCopy, transform);
            go.transform.DOLocalMoveY(transform.localPosition.y - 1000, 0.5f).OnComplete(() =>
            {
                Destroy(go);
            });
            UpdateUI();
            // The real card collapses to zero scale and grows back over 0.5 s, already showing the
            // next mission.
            m_TaskCopy.transform.localScale = Vector3.zero;
            m_TaskCopy.transform.DOScale(Vector3.one, 0.5f);
        });
    }

    protected override void OnPanelOpen(params object[] args)
    {
        base.OnPanelOpen(args);
    }

    void UpdateData()
    {
        m_MissionItem =
            TSingleton<MissionMgr>.S.GetCurMissionItem();
    }

    void UpdateUI()
    {
        //Show text
        m_TitleText.text = TDLanguageTable.Get(m_MissionItem.title);

        string description;
        description =
            string.Format(TDLanguageTable.Get(m_MissionItem.description), m_MissionItem.GetGoal());
        // For these two mission types, the text has Define.BLOCK_UPGRADE_LEVEL_MAX appended after
        // the formatted description.
        if (m_MissionItem.type == MissionType.AreaLv || m_MissionItem.type == MissionType.MaxLvAreaCount)
        {
            description = description + Define.BLOCK_UPGRADE_LEVEL_MAX;
        }
        m_TaskDescribeText.text = description;
        m_RewardText.text = m_MissionItem.reward.ToString();

        //Progress
        UpdateProgress();
    }

    void UpdateProgress()
    {
        m_ProgressImg.fillAmount = m_MissionItem.percent;
        // The "F1" format gives one decimal place, so a percent of 0.456 shows as "45.6%".
        m_ProgressText.text = (m_MissionItem.percent * 100f).ToString("F1") + "%";
        // Confirm can only be pressed once progress reaches 1 or more.
        if (m_MissionItem.percent >= 1f)
        {
            m_ConfirmBtn.interactable = true;
        }
        else
        {
            m_ConfirmBtn.interactable = false;
        }
    }

    bool CheckLastMission()
    {
        if (TSingleton<GameDataMgr>.S.GetMissionData().allComplete)
        {
            m_TaskBody.SetActive(false);
            m_AllCompleteText.text = "ALL MISSIONS COMPLETED,CONGRATULATE !";
            return true;
        }
        return false;
    }

    protected override void OnPanelShowComplete()
    {
        base.OnPanelShowComplete();
    }

    protected override void OnPanelHideComplete()
    {
        base.OnPanelHideComplete();
        CloseSelfPanel();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    private void Update()
    {
        // The balance is read every frame instead of through events, so the delayed reward from
        // the trail callback appears as soon as it is added.
        m_DiamondText.text = m_PlayerData.diamondCount.ToString();
    }
}

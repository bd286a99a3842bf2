using Ixberex;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bunny girl's call: one TelephoneConfig row picked at random offers its reward, and answering
/// pays it and counts for the AnswerCall mission.
/// </summary>
public class TelephonePanel : AbstractAnimPanel
{
    [SerializeField] private Text m_DescriptionText;
    [SerializeField] private Text m_RewardText;
    [SerializeField] private Button m_AnswerBtn;

    private TDTelephoneConfig m_Data;
    private int m_RewardValue;

    protected override void OnUIInit()
    {
        base.OnUIInit();

        m_AnswerBtn.onClick.AddListener(() =>
        {
            TMonoSingleton<AudioMgr>.S.PlaySound("Sound_ButtonClick");
            PayReward();
            TSingleton<GameDataMgr>.S.GetMissionData().OnPhoneAnswered();
            HideSelfWithAnim();
        });
    }

    protected override void OnPanelOpen(params object[] args)
    {
        base.OnPanelOpen(args);

        this.OpenDependPanel(EngineUI.MaskPanel);

        m_Data = TDTelephoneConfigTable.dataList[Random.Range(0, TDTelephoneConfigTable.count)];
        // Value holds "min|max", so the amount is rolled on every call.
        m_RewardValue = TDTelephoneConfigTable.GetValue(m_Data.telephoneID);

        m_DescriptionText.text = TDLanguageTable.Get(m_Data.description);
        m_RewardText.text = "+" + m_RewardValue;

        TSingleton<EventSystem>.S.Send(EventID.OnTelephonePanelOpen);
    }

    /// <summary>
    /// The row's type names what is paid: "Coin", "Diamond" or "Exp".
    /// </summary>
    private void PayReward()
    {
        switch (m_Data.type)
        {
            case "Coin":
                TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddCoinNum(m_RewardValue);
                break;
            case "Diamond":
                TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddDiamondNum(m_RewardValue);
                break;
            case "Exp":
                TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddExp(m_RewardValue);
                break;
        }
    }

    protected override void OnPanelHideComplete()
    {
        base.OnPanelHideComplete();
        CloseSelfPanel();
    }

    protected override void OnClose()
    {
        base.OnClose();
        TSingleton<EventSystem>.S.Send(EventID.OnTelephonePanelClosed);
    }
}

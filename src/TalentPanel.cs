/*
 * Provides the shell panel around the talent cards. It sets the title and close button once at
 * init, shows the diamond balance when opened, and keeps that balance current through an
 * OnAddDiamondNum listener. The listener is registered on open and removed on close. Closing runs
 * the hide animation, and hide completion then closes the panel.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
using SydaTia.Game;

public class TalentPanel : AbstractAnimPanel
{
    [SerializeField]
    private Text m_Title;
    [SerializeField]
    private Button m_CloseBtn;
    [SerializeField]
    private Text m_DiamondText;

    protected override void OnUIInit()
    {
        base.OnUIInit();
        Init();
    }

    private void Init()
    {
        m_Title.text = TDLanguageTable.Get("Passive_Title");
        m_CloseBtn.onClick.AddListener(() =>
        {
            TMonoSingleton<AudioMgr>.S.PlaySoundShoot(TDConstTable.QueryString<ConstType>(ConstType.SOUND_BUTTONCLICK, string.Empty));
            HideSelfWithAnim();
        });
    }

    private void RefreshDiamondText()
    {
        m_DiamondText.text = TSingleton<GameDataMgr>.S.GetPlayerInfoData().GetDiamondNum().ToString();
    }

    protected override void OnPanelOpen(params object[] args)
    {
        base.OnPanelOpen(args);
        OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
        InitUI();
        // InitUI runs first, so the label already shows the current balance before any diamond
        // event arrives.
        TSingleton<EventSystem>.S.Register((int)EventID.OnAddDiamondNum, HandleEvent);
    }

    private void InitUI()
    {
        RefreshDiamondText();
    }

    private void OnAdComplete(bool isShowSuccess, bool isRewardSuccess, string rewardId)
    {
        if (isShowSuccess && isRewardSuccess)
        {
            HideSelfWithAnim();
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
        // Unregistering pairs with the Register call in OnPanelOpen, so a closed panel no longer
        // updates its diamond label.
        TSingleton<EventSystem>.S.UnRegister((int)EventID.OnAddDiamondNum, HandleEvent);
    }

    private void HandleEvent(int eventId, params object[] param)
    {
        switch ((EventID)eventId)
        {
            case EventID.OnAddDiamondNum:
                RefreshDiamondText();
                break;
        }
    }
}

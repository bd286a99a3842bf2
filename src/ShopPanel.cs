/*
 * Shows the shop title and the player's diamond balance, and refreshes the balance on
 * OnAddDiamondNum while open. The close button hides the panel with its animation, and the panel
 * closes once the hide completes.
 */
using SydaTia.Game;
using UnityEngine;
using Ixberex;
using Ixberex.AdSupport;
using UnityEngine.UI;
using UnityEngine.Events;

public class ShopPanel : AbstractAnimPanel
{
    [SerializeField]
    private Text m_Title;
    [SerializeField]
    private Text m_DiamondNumText;
    [SerializeField]
    private Button m_CloseBtn;

    protected override void OnUIInit()
    {
        base.OnUIInit();
        Init();
    }

    private void Init()
    {
        // Init runs both at UI init and on every open; OnClose removes the registration.
        TSingleton<EventSystem>.S.Register<EventID>(EventID.OnAddDiamondNum, HandleEvent);
        
        m_Title.text = TDLanguageTable.Get("ShopPanel_Title");
        RefreshDiamondText();

        m_CloseBtn.onClick.AddListener(() =>
        {
            HideSelfWithAnim();
        });
    }

    private void HandleEvent(int id, params object[] param)
    {
        if (id == (int) EventID.OnAddDiamondNum)
        {
            RefreshDiamondText();
        }
    }

    private void RefreshDiamondText()
    {
        // Reads the balance straight from player data, so each refresh shows the current total,
        // not a running sum of events.
        m_DiamondNumText.text = StringHelper.FormatBigMoney(GameDataMgr.S.GetPlayerInfoData().GetDiamondNum());
    }

    protected override void OnPanelOpen(params object[] args)
    {
        base.OnPanelOpen(args);

        //遮罩Panel
        this.OpenDependPanel<EngineUI>(EngineUI.MaskPanel);

        Init();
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
        // Closing waits for the hide animation so it plays fully.
        CloseSelfPanel();
    }
    
    protected override void OnClose()
    {
        base.OnClose();
        
        TSingleton<EventSystem>.S.UnRegister<EventID>(EventID.OnAddDiamondNum, HandleEvent);
    }
}

using System.Collections.Generic;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Result of a boss fight, opened with the won flag and the boss id. A win records the kill and
/// pays the boss's loot; a loss offers a retry.
/// </summary>
public class BossFightOverPanel : AbstractAnimPanel
{
    [SerializeField] private GameObject m_WinObj;
    [SerializeField] private GameObject m_LoseObj;
    [SerializeField] private Text m_CoinText;
    [SerializeField] private Text m_ExpText;
    [SerializeField] private Button m_CloseBtn;
    [SerializeField] private Button m_RetryBtn;

    private bool m_IsRetry;

    protected override void OnUIInit()
    {
        base.OnUIInit();

        m_CloseBtn.onClick.AddListener(() =>
        {
            TMonoSingleton<AudioMgr>.S.PlaySound("Sound_ButtonClick");
            HideSelfWithAnim();
        });
        m_RetryBtn.onClick.AddListener(() =>
        {
            TMonoSingleton<AudioMgr>.S.PlaySound("Sound_ButtonClick");
            m_IsRetry = true;
            HideSelfWithAnim();
        });
    }

    protected override void OnPanelOpen(params object[] args)
    {
        base.OnPanelOpen(args);

        this.OpenDependPanel(EngineUI.MaskPanel);

        bool isWin = (bool)args[0];
        int bossId = (int)args[1];
        m_IsRetry = false;

        m_WinObj.SetActive(isWin);
        m_LoseObj.SetActive(!isWin);
        m_RetryBtn.gameObject.SetActive(!isWin);
        m_CoinText.text = string.Empty;
        m_ExpText.text = string.Empty;

        if (isWin)
        {
            OnBossKilled(bossId);
        }
    }

    /// <summary>
    /// The kill is saved before OnBossDead goes out, so the tiles that handle it see the boss as
    /// killed.
    /// </summary>
    private void OnBossKilled(int bossId)
    {
        TSingleton<GameDataMgr>.S.GetBossData().OnBossKilled(bossId);

        List<KeyValuePair<TDBossConfigTable.BossBonusType, int>> bonusList = TDBossConfigTable.GetBossBonusData(bossId);
        if (bonusList != null)
        {
            foreach (var bonus in bonusList)
            {
                if (bonus.Key == TDBossConfigTable.BossBonusType.Coin)
                {
                    TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddCoinNum(bonus.Value);
                    m_CoinText.text = "+" + StringHelper.FormatBigMoney(bonus.Value);
                }
                else if (bonus.Key == TDBossConfigTable.BossBonusType.Exp)
                {
                    TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddExp(bonus.Value);
                    m_ExpText.text = "+" + bonus.Value;
                }
            }
        }

        TSingleton<EventSystem>.S.Send(EventID.OnBossDead, bossId);
    }

    /// <summary>
    /// A retry lets the fight go on with a fresh timer; otherwise the fight panel closes too.
    /// </summary>
    protected override void OnPanelHideComplete()
    {
        base.OnPanelHideComplete();
        CloseSelfPanel();

        if (m_IsRetry)
        {
            TSingleton<EventSystem>.S.Send(EventID.OnFightBossRestart);
        }
        else
        {
            TSingleton<EventSystem>.S.Send(EventID.OnBossFightOverPanelClosed);
        }
    }
}

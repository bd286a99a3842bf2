/*
 * A popup shown after a level up. On open it shows the player's current level and opens a mask
 * panel as a depend panel. The close button plays a click sound and starts the hide animation.
 */
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the player's new level after a level up.
/// </summary>
public class LevelUpPanel : AbstractAnimPanel
{
    [SerializeField] private Text m_LevelText;
    [SerializeField] private Button m_CloseBtn;

    protected override void OnUIInit()
    {
        base.OnUIInit();

        m_CloseBtn.onClick.AddListener(() =>
        {
            TMonoSingleton<AudioMgr>.S.PlaySound("Sound_ButtonClick");
            HideSelfWithAnim();
        });
    }

    protected override void OnPanelOpen(params object[] args)
    {
        base.OnPanelOpen(args);

        this.OpenDependPanel(EngineUI.MaskPanel);

        m_LevelText.text = TSingleton<GameDataMgr>.S.GetPlayerInfoData().level.ToString();
    }

    protected override void OnPanelHideComplete()
    {
        base.OnPanelHideComplete();
        // The panel closes only once the hide animation completes, not on the button click.
        CloseSelfPanel();
    }
}

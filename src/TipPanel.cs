using Ixberex;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a newly unlocked block, opened with its id. Without an id it shows the highest unlocked
/// block.
/// </summary>
public class TipPanel : AbstractAnimPanel
{
    [SerializeField] private Text m_BlockNameText;
    [SerializeField] private Image m_BlockIcon;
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

        int blockId = TSingleton<GameDataMgr>.S.GetBlockData().GetMaxUnlockedBlockId();
        if (args != null && args.Length > 0)
        {
            blockId = (int)args[0];
        }

        // The same name key and icon as the block's tile.
        m_BlockNameText.text = TDLanguageTable.Get("BlockName_" + (blockId - Define.BLOCK_START_ID + 1).ToString("00"));
        SpriteLoader.S.ResetImageSprite("block_" + TDBlockConfigTable.GetData(blockId).blockType.ToLower(), m_BlockIcon);
    }

    protected override void OnPanelHideComplete()
    {
        base.OnPanelHideComplete();
        CloseSelfPanel();
    }
}

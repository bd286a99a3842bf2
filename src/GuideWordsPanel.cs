/*
 * Shows a localized guide message, optionally behind a mask panel, and slides its body into place
 * each time it opens.
 */
using UnityEngine;
using Ixberex;
using DG.Tweening;

public class GuideWordsPanel : AbstractPanel
{
	#region MyFields
	[Header("MyFields")]
	[SerializeField] private UnityEngine.UI.Text m_DisText;

    [SerializeField] private Transform m_Body = null;
    #endregion


    #region Method
    protected override void OnPanelOpen(params object[] args)
    {
        base.OnPanelOpen(args);
        // args[0] must be a bool string and args[1] a language key; with null args the text stays
        // as it was, but the slide still runs.
        if (args != null)
        {
            m_DisText.text = TDLanguageTable.Get((string)args[1]);
            if (bool.Parse((string)args[0]))
            {
                this.OpenDependPanel(EngineUI.MaskPanel);
            }
        }
        m_Body.DOLocalMoveX(-144, 0.3f);
    }


    #endregion
}

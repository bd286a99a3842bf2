using UnityEngine;
using DG.Tweening;

namespace Ixberex
{
    /// <summary>
    /// A panel that scales in when opened and out when hidden. The order: OnPanelOpen, then
    /// OnPanelShowComplete when the show animation ends; HideSelfWithAnim runs OnPanelHideBegin,
    /// then OnPanelHideComplete when the hide animation ends (panels close themselves there).
    /// Hiding during the show animation stops it, so OnPanelShowComplete is not run.
    /// </summary>
    public class AbstractAnimPanel : AbstractPanel
    {
        private const float SHOW_DURATION = 0.25f;
        private const float HIDE_DURATION = 0.2f;
        private const float HIDDEN_SCALE = 0.8f;

        private bool m_IsHiding;

        internal override void BeforePanelOpen()
        {
            m_IsHiding = false;
            transform.DOKill();
            transform.localScale = Vector3.one * HIDDEN_SCALE;
            transform.DOScale(1f, SHOW_DURATION).OnComplete(OnShowAnimComplete);
        }

        internal override void OnPanelDestroy()
        {
            transform.DOKill();
        }

        public void HideSelfWithAnim()
        {
            if (m_IsHiding || isClosed)
            {
                return;
            }
            m_IsHiding = true;
            transform.DOKill();
            OnPanelHideBegin();
            if (isClosed)
            {
                return;
            }
            transform.DOScale(HIDDEN_SCALE, HIDE_DURATION).OnComplete(OnHideAnimComplete);
        }

        private void OnShowAnimComplete()
        {
            if (isClosed || m_IsHiding)
            {
                return;
            }
            OnPanelShowComplete();
        }

        private void OnHideAnimComplete()
        {
            if (isClosed)
            {
                return;
            }
            OnPanelHideComplete();
        }

        protected virtual void OnPanelShowComplete()
        {
        }

        protected virtual void OnPanelHideBegin()
        {
        }

        protected virtual void OnPanelHideComplete()
        {
        }
    }
}

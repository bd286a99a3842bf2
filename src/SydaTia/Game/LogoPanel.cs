/*
 * Shows load progress as a running sum: opening resets it to zero and subscribes to progress
 * events, each event adds its fraction, and the slider and percent label are redrawn after every
 * change.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// The loading screen. Each OnUpdateLoadProgress adds its share to the bar; GameplayMgr closes
    /// the panel once loading is done.
    /// </summary>
    public class LogoPanel : AbstractPanel
    {
        [SerializeField] private Slider m_ProgressSlider;
        [SerializeField] private Text m_ProgressText;

        private float m_Progress;

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            m_Progress = 0;
            ShowProgress();
            RegisterEvent<EventID>(EventID.OnUpdateLoadProgress, OnUpdateLoadProgress);
        }

        protected override void OnClose()
        {
            base.OnClose();
            Log.i("Loading finished, logo panel closed");
        }

        private void OnUpdateLoadProgress(int key, params object[] param)
        {
            // param[0] must be a boxed float, such as GameMgr's 0.2f; the sum is capped at 1, so
            // shares totalling more still show 100%.
            m_Progress = Mathf.Min(m_Progress + (float)param[0], 1f);
            ShowProgress();
        }

        private void ShowProgress()
        {
            m_ProgressSlider.value = m_Progress;
            // The cast truncates, so 0.999 shows 99%.
            m_ProgressText.text = (int)(m_Progress * 100) + "%";
            Log.i("Loading " + m_ProgressText.text);
        }
    }
}

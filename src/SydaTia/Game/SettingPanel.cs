/*
 * Music and sound toggles that flip AudioMgr's enable flags and show matching on/off images. The
 * close button hides the panel, and closing follows the hide animation.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;
using DG.Tweening;

namespace SydaTia.Game
{
    public class SettingPanel : AbstractAnimPanel
    {
        [SerializeField]
        private Button m_MusicBtn;
        [SerializeField]
        private Button m_SoundBtn;
        [SerializeField]
        private Image m_SoundOnImage;
        [SerializeField]
        private Image m_SoundOffImage;
        [SerializeField]
        private Image m_MusicOnImage;
        [SerializeField]
        private Image m_MusicOffImage;
        [SerializeField]
        private Button m_CloseBtn;

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);

        }

        protected override void OnUIInit()
        {
            base.OnUIInit();

            // Listeners are added once here at UI init, not on each open.
            Init();
        }

        private void Init()
        {
            // Syncs the images with the stored audio flags before any click.
            UpdateUI();

            m_MusicBtn.onClick.AddListener(delegate
            {
                // Each click inverts the flag, then redraws the images.
                AudioMgr.S.isMusicEnable = !AudioMgr.S.isMusicEnable;
                UpdateUI();
            });
            m_SoundBtn.onClick.AddListener(delegate
            {
                AudioMgr.S.isSoundEnable = !AudioMgr.S.isSoundEnable;
                UpdateUI();
            });
            
            m_CloseBtn.onClick.AddListener(delegate
            {
                HideSelfWithAnim();
            });
        }

        private void UpdateUI()
        {
            // On and off images come from the same flag, so exactly one shows per setting.
            m_MusicOffImage.enabled = !AudioMgr.S.isMusicEnable;
            m_MusicOnImage.enabled = AudioMgr.S.isMusicEnable;
            m_SoundOffImage.enabled = !AudioMgr.S.isSoundEnable;
            m_SoundOnImage.enabled = AudioMgr.S.isSoundEnable;
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            // Closing waits for the hide animation to finish.
            CloseSelfPanel();
        }
    }
}

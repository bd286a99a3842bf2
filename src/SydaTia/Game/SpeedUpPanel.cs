/*
 * Sets up a rewarded-ad boost panel. Label text and the ad button's listener are attached once at
 * UI init, while the countdown listener is registered on open and removed on close. A click with a
 * ready ad plays a sound and shows the ad, and its result arrives in OnAdComplete. A shown and
 * rewarded ad starts the money speed-up and hides the panel with its animation, and the
 * hide-complete hook then closes the panel.
 */
using DG.Tweening;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	/// <summary>
	/// Boost panel: after a rewarded ad completes, income is sped up for a configured number of
	/// seconds. The countdown text is fed by OnRefreshSpeedUpTime events only while the panel is
	/// open.
	/// </summary>
	public class SpeedUpPanel : AbstractAnimPanel
	{
        [SerializeField]
        private Text m_TitleText;
        [SerializeField]
        private Text m_DescriptionText;
        [SerializeField]
        private Text m_IconText;
        [SerializeField]
        private Text m_TipText;
        [SerializeField]
        private Text m_CountDownText;
        [SerializeField]
        private Button m_AdGetBtn;


		protected override void OnUIInit()
		{
			base.OnUIInit();
            Init();
		}

		protected override void OnPanelOpen(params object[] args)
		{
			base.OnPanelOpen(args);
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            TSingleton<EventSystem>.S.Register((int)EventID.OnRefreshSpeedUpTime, HandleEvent);
		}
        protected override void OnClose()
        {
            // Removing the listener here pairs with the Register call in OnPanelOpen, so a closed
            // panel stops writing to its countdown text.
            TSingleton<EventSystem>.S.UnRegister((int)EventID.OnRefreshSpeedUpTime, HandleEvent);
        }

        private void Init()
        {
            m_TitleText.text = TDLanguageTable.Get("BoostPanel_Title");
            m_DescriptionText.text = TDLanguageTable.Get("BoostPanel_Content");
            m_IconText.text = TDLanguageTable.Get("BoostPanel_IconText");
            m_TipText.text = TDLanguageTable.Get("BoostPanel_Tip");
            m_AdGetBtn.onClick.AddListener(() => 
            {
                // When no ad is ready, the click does nothing at all: no sound and no message.
                if (TSingleton<AdsMgrExtend>.S.AdsIsReadyByName())
                {
                    TMonoSingleton<AudioMgr>.S.PlaySound("Sound_LevelUp");
                    // The ad outcome is delivered to OnAdComplete, which decides whether the boost
                    // starts.
                    AdDisplayer.Builder().SetForceShow(true).SetOnAdShowResultCallback(OnAdComplete).SetPlacementID("MainReward").Show("SpeedUp");
                }
            });
        }

        private void HandleEvent(int id, params object[] param)
        {
            switch ((EventID)id)
            {
                case EventID.OnRefreshSpeedUpTime:
                    // param[0] must be a boxed int holding the remaining time; any other type
                    // makes this cast throw.
                    int remianTime = (int)param[0];
                    m_CountDownText.text = TSingleton<DigitMgr>.S.GetCountDownBySum(remianTime);
                    break;
            }
        }

        private void OnAdComplete(bool isShowSuccess, bool isRewardSuccess, bool isClick, string rewardId)
        {
            // Both flags must be true, so an ad that shows without granting a reward leaves the
            // panel open. isClick and rewardId are ignored.
            if (isShowSuccess && isRewardSuccess)
            {
                // Config row 3 supplies the boost duration in seconds.
                int seconds = TDTelephoneConfigTable.GetValue(3);
                TSingleton<GameConfig>.S.StartMoneySpeedUp(seconds);
                // The boost has already started, so the panel closes in two stages: the hide
                // animation runs first, then OnPanelHideComplete calls CloseSelfPanel.
                HideSelfWithAnim();
            }
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }
    }
}

using System;
using OutsideServices;

namespace Ixberex
{
    /// <summary>
    /// Shows one ad, set up as a chain:
    /// AdDisplayer.Builder().SetForceShow(..).SetOnAdShowResultCallback(..).SetPlacementID(..).Show(rewardID).
    /// The callback gets (isShowSuccess, isRewardSuccess, isClick, rewardID): whether the ad was
    /// shown, whether it was watched to the end so the reward is due, whether it was clicked, and
    /// the id given to Show.
    /// </summary>
    public class AdDisplayer
    {
        private bool m_ForceShow;
        private string m_PlacementID;
        private Action<bool, bool, bool, string> m_OnAdShowResult;

        public static AdDisplayer Builder()
        {
            return new AdDisplayer();
        }

        /// <summary>
        /// A forced ad is asked of the network without first checking that one is ready.
        /// </summary>
        public AdDisplayer SetForceShow(bool forceShow)
        {
            m_ForceShow = forceShow;
            return this;
        }

        public AdDisplayer SetOnAdShowResultCallback(Action<bool, bool, bool, string> callback)
        {
            m_OnAdShowResult = callback;
            return this;
        }

        public AdDisplayer SetPlacementID(string placementID)
        {
            m_PlacementID = placementID;
            return this;
        }

        public void Show(string rewardID)
        {
            if (!m_ForceShow && !AdNetwork.IsReady(m_PlacementID))
            {
                Log.w("Ad not ready: " + m_PlacementID);
                SendResult(false, false, rewardID);
                return;
            }

            Log.i("Show ad: " + m_PlacementID + ", reward: " + rewardID);
            AdNetwork.Show(m_PlacementID, watched =>
            {
                SendResult(true, watched, rewardID);
            });
        }

        private void SendResult(bool isShowSuccess, bool isRewardSuccess, string rewardID)
        {
            if (m_OnAdShowResult != null)
            {
                m_OnAdShowResult(isShowSuccess, isRewardSuccess, false, rewardID);
            }
        }
    }
}

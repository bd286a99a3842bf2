using Ixberex;
using OutsideServices;

namespace SydaTia.Game
{
    public class AdsMgrExtend : TSingleton<AdsMgrExtend>
    {
        /// <summary>
        /// Whether the ad network has an ad ready for the placement. Every rewarded ad in the game
        /// is shown on "MainReward".
        /// </summary>
        public bool AdsIsReadyByName(string placementName = "MainReward")
        {
            return AdNetwork.IsReady(placementName);
        }
    }
}

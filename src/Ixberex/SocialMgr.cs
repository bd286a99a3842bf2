using OutsideServices;
using UnityEngine;

namespace Ixberex
{
    public class SocialMgr : TSingleton<SocialMgr>
    {
        /// <summary>
        /// Opens this app's page in the store, where the player can rate it.
        /// </summary>
        public void OpenMarketRatePage()
        {
            StorePage.Open(Application.identifier);
        }
    }
}

namespace Ixberex
{
    /// <summary>
    /// Entry to the ad network; placements are asked for by name when an ad is shown.
    /// </summary>
    public class AdsMgr : TSingleton<AdsMgr>
    {
        public void InitAllAdData()
        {
            // Called once at start; the ad network needs no set-up per placement.
        }
    }
}

namespace Ixberex.AdSupport
{
    // Ad support namespace imported by the shop; the ad types it uses live in Ixberex.
}

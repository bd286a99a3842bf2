namespace Ixberex
{
    /// <summary>
    /// Start-up step of the purchase service; purchases themselves go through PurchaseMgr.
    /// </summary>
    public class PurchaseModule : TSingleton<PurchaseModule>
    {
        public void Init()
        {
            // Called once at start; the store needs no set-up before the first purchase.
        }
    }
}

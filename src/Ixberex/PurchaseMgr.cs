using System;
using OutsideServices;
using SydaTia.Game;

namespace Ixberex
{
    /// <summary>
    /// Sends purchases to the app store. The store says whether the item was paid for; a paid one
    /// goes to onPurchasePaid, the delivery that PurchaseModule hands in at start.
    /// </summary>
    public class PurchaseMgr : TMonoSingleton<PurchaseMgr>
    {
        public Action<TDPurchase> onPurchasePaid;

        public void DoPurchase(TDPurchase data, Action<bool> callback = null)
        {
            StoreBilling.Purchase(data.productId, paid =>
            {
                Log.i("Purchase " + data.id + (paid ? " paid" : " not paid"));
                if (paid && onPurchasePaid != null)
                {
                    onPurchasePaid(data);
                }
                if (callback != null)
                {
                    callback(paid);
                }
            });
        }
    }
}

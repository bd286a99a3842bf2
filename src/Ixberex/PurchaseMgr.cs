using System;
using OutsideServices;
using SydaTia.Game;

namespace Ixberex
{
    /// <summary>
    /// Sends purchases to the app store. The store says whether the item was paid for; this class
    /// grants nothing itself.
    /// </summary>
    public class PurchaseMgr : TMonoSingleton<PurchaseMgr>
    {
        public void DoPurchase(TDPurchase data, Action<bool> callback = null)
        {
            StoreBilling.Purchase(data.productId, paid =>
            {
                Log.i("Purchase " + data.id + (paid ? " paid" : " not paid"));
                if (callback != null)
                {
                    callback(paid);
                }
            });
        }
    }
}

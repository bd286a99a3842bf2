using SydaTia.Game;

namespace Ixberex
{
    /// <summary>
    /// Start-up step of the purchase service: it hands PurchaseMgr the delivery of what the store
    /// reports paid. A diamond pack adds its ItemNum diamonds; p7 raises talent 1.
    /// </summary>
    public class PurchaseModule : TSingleton<PurchaseModule>
    {
        public void Init()
        {
            TMonoSingleton<PurchaseMgr>.S.onPurchasePaid = Deliver;
        }

        private void Deliver(TDPurchase data)
        {
            if (data.id == "p7")
            {
                TSingleton<GameDataMgr>.S.GetTalentData().GetTalentData(1).OnUpgrade();
            }
            else
            {
                TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddDiamondNum(data.itemNum);
            }
        }
    }
}

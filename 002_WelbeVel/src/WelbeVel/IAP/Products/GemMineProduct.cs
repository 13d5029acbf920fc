/*
 * Activates the gem mine on purchase: after forcing a protected time update it generates gems,
 * calls SetActive(24d), saves, raises the activation event, and then resets and saves the mine
 * treasure timer.
 */
using UnityEngine;
using WelbeVel.Hub;

namespace WelbeVel.IAP.Products
{
    public class GemMineProduct : DefaultProduct
    {
        protected override void ProductPurchase()
        {
            WelbeVel.TimeTools.ProtectedTime.ForceTimeUpdate();
            GemMineSaveData data = GemMineSaveData.Load();
            data.GenerateGems(3, 5, true);
            data.SetActive(24d);
            GemMineSaveData.Save(data);
            HubEvents.GemMineActivated();

            GemMineTreasureSaveData data2 = GemMineTreasureSaveData.Load();
            data2.ResetTime();
            GemMineTreasureSaveData.Save(data2);
        }
    }
}

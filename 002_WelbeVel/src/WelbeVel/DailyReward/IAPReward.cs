/*
 * Defines a daily reward that grants an in-app product for free and falls back to
 * AlternativeReward once the product is owned. A generated entry stores an index into ProductId in
 * ItemAmount rather than a quantity. The icon, name and amount getters read the product at that
 * index. ClaimReward and CanGenerateRewards instead look for the first DefaultProduct in ProductId
 * that is not yet purchased.
 */
using System;
using DG.Tweening;
using UnityEngine;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.UI;
using WelbeVel.Quests;

namespace WelbeVel.DailyReward
{
    public class IAPReward : RewardBase
    {
        [Header("IAP Reward")]
        [SerializeField]
        protected Sprite _icon;
        [IAPProductsName]
        public string[] ProductId;
        [Header("If the player already owns the IAP take this reward")]
        public QuestReward AlternativeReward;

        public override Sprite Icon { get { return _icon; } }

        public override bool CanGenerateRewards()
        {
            // Generation is possible only while some listed product is an unpurchased
            // DefaultProduct.
            return GetProduct() != null;
        }

        public override Sprite GetIcon(GeneratedRewardSaveData data)
        {
            // Here ItemAmount is a product index, and an index out of range falls back to the base
            // Icon.
            if (data.ItemAmount < ProductId.Length)
            {
                IAPProduct iAPProduct = IAPManager.Instance.GetProduct(ProductId[data.ItemAmount]);
                DefaultProduct product = iAPProduct as DefaultProduct;
                // An unowned product shows its own sprite. An owned product, or one that isn't a
                // DefaultProduct, shows the AlternativeReward icon when one is set.
                if (product != null && !product.IsPurchased)
                {
                    return product.Sprite;
                }
                else if (AlternativeReward != null)
                {
                    return AlternativeReward.Icon;
                }
            }
            return Icon;
        }

        public override string GetName(GeneratedRewardSaveData data)
        {
            // Uses the same lookup as GetIcon, but an unresolved case yields an empty name.
            if (data.ItemAmount < ProductId.Length)
            {
                IAPProduct iAPProduct = IAPManager.Instance.GetProduct(ProductId[data.ItemAmount]);
                DefaultProduct product = iAPProduct as DefaultProduct;
                if (product != null && !product.IsPurchased)
                {
                    return product.Titel;
                }
                else if (AlternativeReward != null)
                {
                    return AlternativeReward.Name;
                }
            }
            return string.Empty;
        }

        public override string GetItemAmount(GeneratedRewardSaveData data)
        {
            // Indexes ProductId without a range check, so ItemAmount must be below
            // ProductId.Length.
            IAPProduct iAPProduct = IAPManager.Instance.GetProduct(ProductId[data.ItemAmount]);
            DefaultProduct product = iAPProduct as DefaultProduct;
            // An amount shows only for an owned product that has an alternative, and it is the
            // AlternativeReward's Amount text.
            if (product != null && product.IsPurchased && AlternativeReward != null)
            {
                return AlternativeReward.Amount;
            }
            return string.Empty;
        }

        public override void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, Action callBack)
        {
            // Grants the first unpurchased DefaultProduct in list order, which can differ from the
            // product stored by index in data.
            DefaultProduct product = GetProduct();
            if (product != null && !product.IsPurchased)
            {
                if (product)
                {

                    // An error raised while granting is logged, and the delayed callback below
                    // still runs.
                    try
                    {
                        if (product != null)
                        {
                            product.OnProductPurchase();
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Error:" + e);
                    }
                }
                // SetUpdate(true) makes the one-second delay independent of Time.timeScale.
                DOVirtual.DelayedCall(1f, callBack.Invoke).SetUpdate(true);
            }else if(AlternativeReward != null)
            {
                // If the product is owned, the claim and its callback go to AlternativeReward. If
                // there is neither an unowned product nor an alternative, callBack is not invoked.
                AlternativeReward.ClaimReward(UIWorldPos, callBack);
            }
        }

        public override GeneratedRewardSaveData GenerateRewards(RewardsDayTimeSaveData timeSaveData)
        {
            GeneratedRewardSaveData rewardSaveData = new GeneratedRewardSaveData();
            rewardSaveData.id = id;
            // Stops at the first product that IAPManager returns. An unowned product has its index
            // stored, while an owned one leaves ItemAmount at the new object's value.
            for (int i = 0; i < ProductId.Length; i++)
            {
                IAPProduct iAPProduct = IAPManager.Instance.GetProduct(ProductId[i]);
                if (iAPProduct != null)
                {
                    if (!iAPProduct.IsPurchased)
                    {
                        rewardSaveData.ItemAmount = i;
                    }
                    break;
                }
            }
            return rewardSaveData;
        }

        protected DefaultProduct GetProduct()
        {
            foreach (var ID in ProductId)
            {
                IAPProduct iAPProduct = IAPManager.Instance.GetProduct(ID);
                DefaultProduct product = iAPProduct as DefaultProduct;
                if (product != null && !iAPProduct.IsPurchased)
                {
                    return product;
                }
            }
            return null;
        }

    }
}

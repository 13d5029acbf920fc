/*
 * Hands out an IAP product as a push reward, with the key naming the product. The key is resolved
 * through IAPManager to a DefaultProduct, which supplies the icon and title. Claiming runs the
 * product's purchase handler and then opens the treasure scene with one display-only item carrying
 * the product's sprite and title. onComplete is called half a second after that scene reports
 * completion. Keys that don't resolve to a DefaultProduct give a null icon and an empty name, and
 * claiming them does nothing.
 */
using I2.Loc;
using UnityEngine;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.MiniGames.Treasury;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;

namespace WelbeVel.PushNotificationRewards
{
    public class PushIAPReward : PushReward
    {
        public override string Key
        {
            get
            {
                return "IAP";
            }
        }

        public override Sprite GetIcon(string key, string value)
        {
            var product = Singleton<IAPManager>.Instance.GetProduct(key) as DefaultProduct;
            Sprite sprite = null;
            if (product != null)
            {
                sprite = product.Sprite;
            }

            return sprite;
        }

        public override string GetName(string key, string value)
        {
            var product = Singleton<IAPManager>.Instance.GetProduct(key) as DefaultProduct;
            string title = string.Empty;
            if (product != null)
            {
                // The raw Titel is used when localization yields an empty string.
                title = ScriptLocalization.Get(product.LocalizedTitle);
            }

            if (string.IsNullOrEmpty(title) && product != null)
            {
                title = product.Titel;
            }

            return title;
        }

        public override void ClaimReward(Vector3 UILocation, string value, string key = "", System.Action onComplete = null)
        {
            var product = Singleton<IAPManager>.Instance.GetProduct(key) as DefaultProduct;
            if (product != null)
            {
                product.OnProductPurchase();
                var treasureReward = new TreasureReward();
                treasureReward.TreasureInfo = new TreasureInfoSaveData();
                // The treasure scene receives a synthetic reward: chest id "Legendary" and a
                // rewards list holding only one DummyTreasure.
                treasureReward.TreasureInfo.TreasureChestId = "Legendary";
                treasureReward.Rewards = new List<TreasureItem>();
                var item = ScriptableObject.CreateInstance<DummyTreasure>();
                item.icon = product.Sprite;
                item.itemName = product.Titel;
                treasureReward.Rewards.Add(item);
                MiniGames.Treasury.TreasureSceneLoaderUI.OpenTreasure(treasureReward, () =>
                {
                    if (onComplete != null)
                    {
                        // The half-second delay uses unscaled time, so it fires even while the
                        // game is paused via timeScale.
                        DOVirtual.DelayedCall(0.5f, new TweenCallback(onComplete), true);
                    }
                });
            }
        }
    }
}

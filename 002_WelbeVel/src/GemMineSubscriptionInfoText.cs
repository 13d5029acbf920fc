/*
 * Fills the Text component on the same object with a subscription notice once, in Awake, replacing
 * each "$amount" placeholder with the price of the store product named by the serialized id. The
 * product is looked up through the IAPManager singleton, and the text is written only when the
 * GetProductMetadata callback runs.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.IAP;
using WelbeVel.IAP.UI;

[RequireComponent(typeof(Text))]
public class GemMineSubscriptionInfoText : MonoBehaviour
{
    private static readonly string infoText = "<b>Price</b>: $amount per week\n" +
        "<b>Duration</b>: 1 week, auto renewal\n" +
        "\n" +
        "<b>Description</b>:\n" +
        "This subscription will auto-renew itself after 1 week.The payment of $amount is per week.If you want to discontinue your subscription with Ships of Battle: Age of Pirates,do the following:\n" +
        "\n" +
        "Access Settings in the home of your device;\n" +
        "Scroll down and tap iTunes Store and AppStore;\n" +
        "Tap your e-mail and Apple ID, View Apple ID and enter your password;\n" +
        "Now, tap Subscription - Manage and select Age of Pirates;\n" +
        "Turn off the auto-renewal option and tap Done.";

    [SerializeField, IAPProductsName]
    private string _iAPProduct;

    private void Awake()
    {
        var product = Singleton<IAPManager>.Instance.GetProduct(_iAPProduct);

        // Replace swaps both "$amount" occurrences in the notice, so a localized price of 2.99
        // with currency code USD reads "2.99 USD per week" in each place.
        product.GetProductMetadata(meta => GetComponent<Text>().text = infoText.Replace("$amount", meta.localizedPrice.ToString() + " " + meta.isoCurrencyCode));
    }
}

/*
 * Reports a completed in-app purchase to the AppsFlyer SDK as a purchase event carrying the
 * product id, the localized price, the currency code and a fixed quantity.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;


public class AppsFlyerIntegration : MonoBehaviour {
    private const string KEY = "YOUR_APPSFLYER_DEV_KEY";
    private const string PACKAGE_NAME = "com.telletro.DinoPeople";

    void Start()
    {
    }

    /// <summary>
    /// Takes the arguments from Unity IAP's purchase processing and passes every value as a string.
    /// </summary>
    public static void TrackIAP(PurchaseEventArgs args)
    {
        var eventName = "af_purchase";
        var eventValues = new Dictionary<string, string>();
        eventValues.Add("af_content_id", args.purchasedProduct.definition.id);
        // The invariant culture keeps the decimal point whatever the device's locale.
        eventValues.Add("af_revenue", args.purchasedProduct.metadata.localizedPrice.ToString(System.Globalization.CultureInfo.InvariantCulture));
        eventValues.Add("af_currency", args.purchasedProduct.metadata.isoCurrencyCode);
        // Each event reports one unit; the price is sent as listed, not multiplied.
        eventValues.Add("af_quantity", "1");

        AppsFlyer.trackRichEvent(eventName, eventValues);
    }

    public static void AdWatched(string adProviderName)
    {
    }
}

/*
 * One store entry for a hard currency product. Setup shows the icon whose name matches the
 * product, fills the reward amount and price, and hooks up Buy. Buy passes the product id to a
 * static Java method, so it only works in an Android build. purchase_result maps a product id to
 * an amount, adds it to the save and saves, then swaps the store for the purchased panel and
 * refreshes the shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class HardCurrencyStoreItem : MonoBehaviour
{
    public TextSource Reward;
    public TMPro.TMP_Text Price;
    public Button Button;
    public Transform Icons;

    HardCurrencyIAP iap;

    public void Setup(HardCurrencyIAP iap)
    {
        Debug.Log("HardCurrencyStoreItem Setup");
        this.iap = iap;

        for (int i = 0; i < Icons.childCount; ++i)
        {
            var child = Icons.GetChild(i);
            // Only children named exactly as ReferenceName stay active; if none match, no icon
            // shows.
            child.gameObject.SetActive(child.name == iap.ReferenceName);
        }

        Reward.SetInteger("Amount", iap.Amount);
        UpdatePrice();
        Button.onClick.AddListener(Buy);

        LocalizationHelper.LocalizeFont(Price);
    }

    public void UpdatePrice()
    {
        // The first matching substring wins. An id that matches none leaves the price text
        // unchanged.
        if(iap.ProductId.Contains("55"))
        {
            Price.text = "5元";
        }
        else if (iap.ProductId.Contains("115"))
        {
            Price.text = "10元";
        }
        else if (iap.ProductId.Contains("240"))
        {
            Price.text = "20元";
        }
        else if (iap.ProductId.Contains("625"))
        {
            Price.text = "50元";
        }
        else if (iap.ProductId.Contains("1300"))
        {
            Price.text = "60元";
        }
    }

    void Buy()
    {
        Debug.Log("HardCurrencyStoreItem Buy 支付起始方法");
        string productId = iap.ProductId;
        AndroidJavaClass ajc = new AndroidJavaClass("org.roid.hms.billing.HMSBillingManager");
        ajc.CallStatic("payHMS", productId);
    }

    public void purchase_result(string productId)
    {
        int powder = 0;
        int diamond = 0;

        // The amount comes from the first substring found in the id, so an id containing 240 adds
        // 240. An id matching none adds 0, but the save and panel changes still happen.
        if (productId.Contains("55"))
        {
            powder = 55;
        }
        else if (productId.Contains("115"))
        {
            powder = 115;
        }
        else if (productId.Contains("240"))
        {
            powder = 240;
        }
        else if (productId.Contains("625"))
        {
            powder = 625;
        }
        else if (productId.Contains("1300"))
        {
            powder = 1300;
        }

        SaveManager.Current.HardCurrency += powder;
        SaveManager.Current.IncrementalState.PrestigePoints += diamond;

        SaveManager.Save(true);

        Gui.Views.HardCurrencyStore.Pop();
        // The message shows this item's own Amount, not the value derived from productId.
        Gui.Views.HardCurrencyPurchased.Push(iap.Amount);
        Gui.Views.Shop.UpdateState();

    }

}

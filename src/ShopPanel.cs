using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using galrira.Unity.Utils;
using Callback = System.Action;

public class ShopPanel : Panel
{
    public ShopPanelItem ItemTemplate;

    public Button MoreHardCurrency;
    public TextSource HardCurrencyText;

    public Button StarterPackButton;
    public TextSource StarterPackDescription;
    public TMP_Text StarterPackPrice;

    public TextSource Multiplier;
    public ParticleSystem MultplierEffect;

    public Button OpenGiftButton;
    public GameObject GiftSection;

    public override void Start()

    {
        base.Start();
        Debug.Log("ShopPanel Start");

        MoreHardCurrency.onClick.AddListener(() => Gui.Views.HardCurrencyStore.Push());

        // Setup items
        ItemTemplate.gameObject.SetActive(false);

        foreach (ShopItem item in ShopItems.List)
        {
            ShopPanelItem newPanelItem = Instantiate(ItemTemplate.gameObject, ItemTemplate.transform.position,
                    ItemTemplate.transform.rotation, ItemTemplate.transform.parent).GetComponent<ShopPanelItem>();

            newPanelItem.gameObject.SetActive(true);  
            newPanelItem.Setup(item);
        }

        StarterPackDescription.SetInteger("Diamonds", IAPs.StarterPack.HardCurrency);
        StarterPackDescription.SetString("TimeWarp", IAPs.StarterPack.TimeWarp.Title);
        StarterPackDescription.SetString("Multiplier", IAPs.StarterPack.Multiplier.Title);
        StarterPackButton.onClick.AddListener(() =>
        {
           UpdateStaterPack();
        });

#if UNITY_ANDROID
        AndroidJavaClass classType = new AndroidJavaClass("org.roid.hms.billing.HMSBillingManager");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        classType.CallStatic("checkOnInit", jo);
#endif
    }

    public override void Show()
    {
        base.Show();

        StarterPackPrice.text = "5元";

        Multiplier.SetInteger("Multiplier", SaveManager.Current.Multiplier);
        Multiplier.Apply();
        
        UpdateState();

        if(GiftManager.HasGiftAvailable){
            Debug.Log("GiftSection is show");
            GiftSection.SetActive(true);
            if (!SaveManager.Current.VisitShopForGiftTutorialComplete)
                {
                    SaveManager.Current.VisitShopForGiftTutorialComplete = true;
                    SaveManager.Save();
                }
            OpenGiftButton.onClick.RemoveAllListeners();
            OpenGiftButton.onClick.AddListener(() =>
            {
                var gift = GiftManager.ClaimGift() ;
                Gui.Views.HardCurrencyGifted.Push(gift.HardCurrencyAmount);
                GiftSection.SetActive(false);
                UpdateState();
            });
        }
        else {
            GiftSection.SetActive(false);
        }
    }

    public void UpdateState()
    {
        HardCurrencyText.SetBigNum("Amount", SaveManager.Current.HardCurrency);
        HardCurrencyText.Apply();

        Multiplier.gameObject.SetActive(SaveManager.Current.Multiplier > 1);
        Multiplier.SetInteger("Multiplier", SaveManager.Current.Multiplier);

        if (Multiplier.Dirty)
            MultplierEffect.Play();

        Multiplier.Apply();
    }

    public override bool HandlesBackButton
    {
        get
        {
            return true;
        }
    }

    public override void OnBackButton()
    {
        if (Visible)
        {
            Gui.Views.MainMenu.Shop.Click();
        }
    }

    public void UpdateStaterPack(){
            UnityEngine.Debug.Log("UpdateStaterPack is begin，发放新手礼包");
            AndroidJavaClass classType = new AndroidJavaClass("org.roid.hms.billing.HMSBillingManager");
            classType.CallStatic("payHMS", "staterpack");
    }


   /**
    * @brief      购买成功后的回调。
    *
    * @param      商品 id
    *
    * @return     无
    */
    public void purchase_result(string id)
    {
        SaveManager.Current.HardCurrency += 40;
        SaveManager.Current.Multiplier += 12;
        SaveManager.Save();
        HardCurrencyText.SetBigNum("Amount", SaveManager.Current.HardCurrency);
        HardCurrencyText.Apply();
        Multiplier.gameObject.SetActive(true);
        Multiplier.SetInteger("Multiplier", SaveManager.Current.Multiplier);
        if (Multiplier.Dirty)
        {
            MultplierEffect.Play();
        }
        Multiplier.Apply();
        IAPs.StarterPack.TimeWarp.Buy(true);
    }
}

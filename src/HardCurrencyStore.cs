/*
 * Start clones one store item for each HardCurrencyIAP in IAPs.List and skips other entry types.
 * ShowInstant refreshes the total and every item's price each time the store is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HardCurrencyStore : Panel
{
    public Button CloseButton;
    public HardCurrencyStoreItem ItemTemplate;
    public TextSource TotalText;

    List<HardCurrencyStoreItem> items = new List<HardCurrencyStoreItem>();

    public override void Start()
    {
        base.Start();
        CloseButton.onClick.AddListener(Pop);
        // The template is hidden first, and each clone is activated explicitly.
        ItemTemplate.gameObject.SetActive(false);
        for (var i = 0; i < IAPs.List.Count; ++i)
        {
            var iap = IAPs.List[i] as HardCurrencyIAP;
            if (iap != null)
            {
                var item = Object.Instantiate(ItemTemplate.gameObject, ItemTemplate.transform.position, ItemTemplate.transform.rotation, ItemTemplate.transform.parent).GetComponent<HardCurrencyStoreItem>();
                item.gameObject.SetActive(true);
                item.Setup(iap);
                items.Add(item);
            }
        }
    }

    public override void ShowInstant()
    {
        base.ShowInstant();
        UpdateTotal();
        for (int i = 0; i < items.Count; ++i)
            items[i].UpdatePrice();
    }

    void UpdateTotal()
    {
        // The total is read from the current save's hard currency.
        TotalText.SetInteger("Amount", SaveManager.Current.HardCurrency);
        TotalText.Apply();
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
        Pop();
    }
}

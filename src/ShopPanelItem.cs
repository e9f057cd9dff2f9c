/*
 * Binds one shop item to a row of the shop list. Setup fills in the title, description, cost and
 * icon. The button then tries to buy: on success it refreshes the shop panel's currency display,
 * otherwise it opens the hard currency prompt and plays the shortfall sound.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using galrira.Unity.Utils;

public class ShopPanelItem : MonoBehaviour
{
    public Button Button;
    public TMP_Text Title;
    public TMP_Text Description;
    public TextSource Cost;
    public Transform Icons;

    public AudioEvent BuyAudio;
    public AudioEvent NotEnoughAudio;

    private ShopItem item;

    public void Setup(ShopItem item)
    {
        this.item = item;
        LocalizationHelper.LocalizeFont(Title);
        LocalizationHelper.LocalizeFont(Description);
        Title.text = item.Title;
        Description.text = item.Description;
        Cost.SetInteger("Amount", item.Cost);

        // Only the icon child whose object name equals the item's Name is shown; if no child
        // matches, the row shows no icon.
        for (int i = 0; i < Icons.childCount; i++)
        {
            Transform child = Icons.GetChild(i);
            child.gameObject.SetActive(item.Name == child.name);
        }

        Button.onClick.AddListener(BuyItem);
    }

    private void BuyItem()
    {
        if (item.CanBuy())
        {
            item.Buy();
            Gui.Views.Shop.UpdateState();
            if (BuyAudio)
            {
                BuyAudio.Play(AudioManager.GetSource(Gui.Instance.gameObject), 0);
            }
        }
        else
        {
            Gui.Views.HardCurrencyPrompt.Push();
            if (NotEnoughAudio)
            {
                NotEnoughAudio.Play(AudioManager.GetSource(Gui.Instance.gameObject), 0);
            }
        }
    }
}

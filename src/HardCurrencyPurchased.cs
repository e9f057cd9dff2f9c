/*
 * A confirmation panel that shows a currency amount, with a single button that pops it.
 */
using UnityEngine.UI;

public class HardCurrencyPurchased : Panel
{
    public TextSource MessageText;
    public Button YesButton;

    public override void Start()
    {
        base.Start();
        YesButton.onClick.AddListener(() =>
        {
            Pop();
        });
    }

    public void Push(int amount)
    {
        // The amount is set and applied before Push so the text is already filled when the panel
        // appears.
        MessageText.SetBigNum("Amount", amount);
        MessageText.Apply();
        Push();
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

/*
 * Asks whether to open the hard currency store: Yes pops this panel and pushes the store, while No
 * and back just pop it.
 */
using UnityEngine.UI;

public class HardCurrencyPrompt : Panel
{
    public Button YesButton;
    public Button NoButton;

    public override void Start()
    {
        base.Start();
        YesButton.onClick.AddListener(() =>
        {
            Pop();
            Gui.Views.HardCurrencyStore.Push();
        });
        NoButton.onClick.AddListener(() =>
        {
            Pop();
        });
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

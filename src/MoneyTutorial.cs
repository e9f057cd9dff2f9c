/*
 * A tutorial panel that leaves the panel stack through Pop, from its OK button or the back button.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyTutorial : Panel
{
    public Button OkButton;

    public override void Start()
    {
        base.Start();

        OkButton.onClick.AddListener(Pop);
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

/*
 * Panel shown after offline gains are credited. Both its OK button and the back button hide it.
 */
using UnityEngine;
using UnityEngine.UI;

public class OfflineRewardPanel : Panel
{
    public Button OkButton;

    public override void Start()
    {
        base.Start();
        OkButton.onClick.AddListener(Hide);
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
        Hide();
    }
}

/*
 * Confirms quitting: Yes calls Application.Quit, and No hides the panel.
 */
using UnityEngine.UI;

public class ConfirmExitPanel : Panel
{
    public Button YesButton;
    public Button NoButton;

    public override void Start()
    {
        base.Start();
        UnityEngine.Debug.Log("调用ConfirmExitPanel，退出");
        YesButton.onClick.AddListener(UnityEngine.Application.Quit);
        NoButton.onClick.AddListener(Hide);
    }
}

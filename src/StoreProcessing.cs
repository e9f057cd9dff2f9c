/*
 * A purchase-progress panel: Show displays the processing view and ShowError swaps it for an error
 * view. The back button, on screen or hardware, closes the panel only while the error is showing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Callback = System.Action;

public class StoreProcessing : Panel
{
    public Button BackButton;

    public GameObject Error;
    public GameObject Processing;

    bool showingError;

    public override void Start()
    {
        base.Start();

        BackButton.onClick.AddListener(Back);
    }

    private void Back()
    {
        if (showingError && Visible)
        {
            Hide();
        }
    }

    public override void Show()
    {
        base.Show();
        showingError = false;
        Error.SetActive(false);
        Processing.SetActive(true);
    }

    public void ShowError()
    {
        // Calls base.Show directly so the overridden Show does not reset showingError and bring
        // back the processing view.
        base.Show();
        Error.SetActive(true);
        Processing.SetActive(false);
        showingError = true;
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
        Back();
    }
}

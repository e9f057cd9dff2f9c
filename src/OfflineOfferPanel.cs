/*
 * Shows offline earnings: the time spent away and one row for each currency gained, cloned from
 * the hidden Amount template. Each Show call removes earlier rows and rebinds Yes, which hides the
 * panel, credits the gains, reports a mission event and opens the reward panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OfflineOfferPanel : Panel
{
    public TextSource Time, Amount;
    public Button YesButton, NoButton;
    List<TextSource> generatedAmounts = new List<TextSource>();

    public override void Start()
    {
        base.Start();

        NoButton.onClick.AddListener(Hide);
    }

    public void Show(OfflineProgress progress)
    {
        base.Show();

        Time.SetString("Time", GuiHelper.TimeToString(progress.TimeSpan));
        Time.Apply();

        // The template only serves as the source for clones and stays hidden.
        Amount.gameObject.SetActive(false);

        for (int i = 0; i < generatedAmounts.Count; ++i)
            Destroy(generatedAmounts[i].gameObject);
        generatedAmounts.Clear();

        // Clones are placed at the template's sibling index, with the index incremented each time
        // so they keep Diff order. For example, with the template at 3, two rows go to 3 and 4 and
        // the template moves to 5.
        int insertionIndex = Amount.transform.GetSiblingIndex();
        for (int i = 0; i < progress.Diff.Count; ++i)
        {
            var itemToAdd = progress.Diff[i];

            // Zero or negative gains get no row.
            if (itemToAdd.Amount <= 0)
                continue;

            var row = Instantiate(Amount.gameObject, Amount.transform.position, Amount.transform.rotation, Amount.transform.parent).GetComponent<TextSource>();
            row.transform.SetSiblingIndex(insertionIndex++);

            row.gameObject.SetActive(true);
            generatedAmounts.Add(row);

            row.SetString("Currency", GuiHelper.CurrencySprite(itemToAdd.Currency));
            row.SetBigNum("Amount", itemToAdd.Amount);
            row.Apply();
        }

        // Clearing the old listeners makes Yes credit only the progress from the latest Show.
        YesButton.onClick.RemoveAllListeners();
        YesButton.onClick.AddListener(() =>
        {
            ShowAd(progress);
        });
    }

    private void ShowAd(OfflineProgress progress)
    {
        Hide();

        if (progress.Diff != null)
        {
            for (int i = 0; i < progress.Diff.Count; ++i)
            {
                // Every Diff entry is passed on, including the ones Show skipped.
                Game.Instance.Incremental.IncrementAmount(progress.Diff[i]);
            }
        }

        MissionsManager.Inst.MissionEvent(MissionData.MissionType.UseOfflineOffer);

        Gui.Views.OfflineReward.Show();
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

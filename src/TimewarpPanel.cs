/*
 * Shows offline-progress results. Push(progress) opens the panel, writes the elapsed time,
 * destroys rows from the previous showing and clones the hidden Amount template once for each
 * currency with a positive gain.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimewarpPanel : Panel
{
    public TextSource Time;
    public TextSource Amount;
    public Button OkButton;

    /// <summary>
    /// Holds the clones from the last Push so the next Push can destroy them.
    /// </summary>
    private List<TextSource> generatedAmounts = new List<TextSource>();

    public override void Start()
    {
        base.Start();
        OkButton.onClick.AddListener(Pop);
    }

    public void Push(OfflineProgress progress)
    {
        Push();
        Time.SetString("Time", GuiHelper.TimeToString(progress.TimeSpan));
        Time.Apply();
        Amount.gameObject.SetActive(false);
        for (int i = 0; i < generatedAmounts.Count; i++)
        {
            Destroy(generatedAmounts[i].gameObject);
        }
        generatedAmounts.Clear();
        int siblingIndex = Amount.transform.GetSiblingIndex();
        for (int i = 0; i < progress.Diff.Count; i++)
        {
            IncrementalAmount incrementalAmount = progress.Diff[i];
            // Zero or negative amounts are skipped, so an empty or all-zero Diff shows only the
            // time.
            if (incrementalAmount.Amount <= 0)
            {
                continue;
            }
            TextSource textSource = Instantiate(Amount.gameObject, Amount.transform.position, Amount.transform.rotation, Amount.transform.parent).GetComponent<TextSource>();
            // Each clone takes the template's current index and pushes the template down, so rows
            // stay in Diff order above it.
            textSource.transform.SetSiblingIndex(siblingIndex++);
            textSource.gameObject.SetActive(true);
            generatedAmounts.Add(textSource);
            textSource.SetString("Currency", GuiHelper.CurrencySprite(incrementalAmount.Currency));
            textSource.SetBigNum("Amount", incrementalAmount.Amount);
            textSource.Apply();
        }
    }

    public override bool HandlesBackButton
    {
        get
        {
            // Always claims the back button, which closes the panel just like OK does.
            return true;
        }
    }

    public override void OnBackButton()
    {
        Pop();
    }
}

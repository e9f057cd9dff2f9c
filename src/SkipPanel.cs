/*
 * A two-tap skip control: the first tap shows a hint text for two seconds, and a tap while the
 * hint is shown sets Skipped, which Show clears.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Callback = System.Action;

public class SkipPanel : Panel
{
    public Button Button;
    public TMP_Text Text;

    public bool Skipped;

    public override void Start()
    {
        base.Start();

        Button.onClick.AddListener(Tap);
    }

    public override void Show()
    {
        base.Show();

        Text.gameObject.SetActive(false);
        Skipped = false;
    }

    void Tap()
    {
        // The hint's visibility doubles as the state, so a skip only counts within the two-second
        // window.
        if (!Text.gameObject.activeSelf)
        {
            Text.gameObject.SetActive(true);
            StartCoroutine(Timeout());
        }
        else
        {
            Skipped = true;
        }
    }

    IEnumerator Timeout()
    {
        yield return new WaitForSeconds(2);
        Text.gameObject.SetActive(false);
    }
}

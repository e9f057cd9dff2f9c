/*
 * Toggles Panel open and closed when Button is clicked. Opening first closes the panels of
 * OtherButtons. The button's target graphic and the open and close objects are swapped to match
 * the panel's state. Close and Open act only when the panel's visibility differs from the
 * requested state.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuButton : MonoBehaviour
{
    public Panel Panel;
    public MainMenuButton[] OtherButtons;

    public Button Button;
    public Graphic OpenGraphic;
    public Graphic CloseGraphic;
    public GameObject OpenGameObject;
    public GameObject CloseGameObject;

    public AudioEvent OpenSound;
    public AudioEvent CloseSound;

    void Start()
    {
        // The button starts in its closed-panel look.
        if (OpenGraphic)
            Button.targetGraphic = OpenGraphic;

        if (OpenGameObject)
            OpenGameObject.SetActive(true);

        if (CloseGameObject)
            CloseGameObject.SetActive(false);

        Button.onClick.AddListener(Click);
    }

    public void Click()
    {
        if (Panel == null)
            return;

        if (Panel.Visible)
        {
            // The sound plays before the state changes.
            if (CloseSound)
                CloseSound.Play(AudioManager.GetSource(Gui.Instance.gameObject), 0);
            Close();
        }
        else
        {
            // Other buttons are closed before Open so only one panel in the group stays open; this
            // button is skipped if it is listed.
            for (var i = 0; i < OtherButtons.Length; ++i)
            {
                if (OtherButtons[i] != this)
                    OtherButtons[i].Close();
            }
            if (OpenSound)
                OpenSound.Play(AudioManager.GetSource(Gui.Instance.gameObject), 0);
            Open();
        }
    }

    void Close()
    {
        if (Panel != null && Panel.Visible)
        {
            Panel.Pop();

            if (OpenGraphic)
                Button.targetGraphic = OpenGraphic;

            if (OpenGameObject)
                OpenGameObject.SetActive(true);

            if (CloseGameObject)
                CloseGameObject.SetActive(false);
        }
    }

    void Open()
    {
        if (Panel != null && !Panel.Visible)
        {
            Panel.Push();

            if (CloseGraphic)
                Button.targetGraphic = CloseGraphic;

            if (OpenGameObject)
                OpenGameObject.SetActive(false);

            if (CloseGameObject)
                CloseGameObject.SetActive(true);
        }
    }
}

/*
 * Settings panel. Start hides the achievements and Google Play buttons, shows the Google Play area
 * only on Android and Android TV, and shows restore purchases only on Apple TV and iOS. It also
 * binds the music and SFX toggles to the current save and audio refresh. A hidden button logs in
 * or out of Google Play, and the login text is refreshed whenever the panel is shown.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : Panel
{
    public Button Achievements;
    public Button RestorePurchases;
    public Button GooglePlay;

    public ToggleButton Music;
    public ToggleButton SFX;

    public GameObject GooglePlayContainer;
    public GameObject RestorePurchasesContainer;

    public TMP_Text GooglePlayText;

    public Button HiddenButton;
    int hiddenCount = 0;

    public override void Start()
    {
        base.Start();

        Debug.Log("SettingsPanel 界面 设置隐藏成就");
        Achievements.gameObject.SetActive(false);

        RestorePurchases.onClick.AddListener(() => {
            Purchaser.Instance.RestorePurchases();
        });

        GooglePlayContainer.SetActive(Gui.Android || Gui.AndroidTV);
        RestorePurchasesContainer.SetActive(Gui.AppleTV || Gui.iOS);

        // The toggles start from the saved values, then each click flips the toggle, stores it in
        // the current save and reapplies audio.
        Music.Toggle = SaveManager.Current.Music;

        Music.onClick.AddListener(() => {
            Music.Toggle = !Music.Toggle;
            SaveManager.Current.Music = Music.Toggle;
            Game.Instance.UpdateMusicAndSFX();
        });
        SFX.Toggle = SaveManager.Current.SFX;
        SFX.onClick.AddListener(() => {
            SFX.Toggle = !SFX.Toggle;
            SaveManager.Current.SFX = SFX.Toggle;
            Game.Instance.UpdateMusicAndSFX();
        });

        Debug.Log("SettingsPanel界面 设置隐藏googleplay登录");
        GooglePlay.gameObject.SetActive(false);

        HiddenButton.onClick.AddListener(() => {
            // When logged in, it logs out and refreshes the text now. Otherwise it loads Google
            // Play services with the text refresh as the callback.
            if (GooglePlayManager.Instance.LoggedIn)
            {
                GooglePlayManager.Instance.Logout();
                UpdateGameServicesTexts();
            }
            else
                GameServices.LoadGooglePlayServices(true, UpdateGameServicesTexts);
        });

        LocalizationHelper.LocalizeFont(GooglePlayText);
    }

    public override void ShowInstant()
    {
        base.ShowInstant();

        UpdateGameServicesTexts();
        hiddenCount = 0;
    }

    void UpdateGameServicesTexts()
    {
        // The text changes only while it is active in the hierarchy.
        if (GooglePlayText.gameObject.activeInHierarchy)
        {
            GooglePlayText.text = GooglePlayManager.Instance.LoggedIn ? ScriptLocalization.Logout : ScriptLocalization.Login;
        }
    }


    public override bool HandlesBackButton { get { return true; } }
    /// <summary>
    /// Instead of calling Pop, this clicks the main menu's Settings button, and only while the
    /// panel is visible.
    /// </summary>
    public override void OnBackButton() { if(Visible) Gui.Views.MainMenu.Settings.Click(); }
}

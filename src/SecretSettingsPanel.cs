/*
 * Debug panel. It can reset the save while keeping play time, make a gift available now, upload
 * the serialized save with an HTTP PUT, run a 30-day simulation, or restore a backup save. The
 * reset, simulate and restore actions save and then quit the application.
 */
using Parse;
using Pomelo.Serialization;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class SecretSettingsPanel : Panel
{
    public Button ResetButton;
    public Button CloseButton;
    public Button SimulateButton;
    public Button GetGiftButton;
    public Button UploadSaveGame;
    public Button LoadBackup;

    /// <summary>
    /// 100 &lt;&lt; 10 gives a 102,400-byte buffer, reused for every upload.
    /// </summary>
    private byte[] saveBuffer = new byte[100 << 10];

    public override void Start()
    {
        base.Start();

        ResetButton.onClick.AddListener(() =>
        {
            // Play time survives the reset: it is read before the save is cleared and written back
            // after.
            float restorePlayTime = SaveManager.Current.PlayTime;
            SaveManager.ClearSaveGame();
            SaveManager.Current.PlayTime = restorePlayTime;
            SaveManager.Save(true);
            Application.Quit();
        });

        CloseButton.onClick.AddListener(() =>
        {
            Pop();
        });

        GetGiftButton.onClick.AddListener(() =>
        {
            // DateTime.MinValue puts the next gift time in the past, so a gift is due at once.
            SaveManager.Current.NextGiftTime = DateTime.MinValue;
            SaveManager.Save(true);
        });

        UploadSaveGame.onClick.AddListener(() =>
        {
            Serializer ser = new Serializer(saveBuffer);
            KeyBasedSerializer kbs = new KeyBasedSerializer(ser);

            // The layout is a format number, then play time truncated to an int, then the
            // key-based save body written between Start and Finish.
            ser.AddInt(1); // format
            ser.AddInt((int)SaveManager.Current.PlayTime);

            kbs.Start();
            SaveManager.Current.Serialize(kbs);
            kbs.Finish();
            StartCoroutine(UploadBuffer(saveBuffer));
        });

        if (SimulateButton)
        {
            SimulateButton.onClick.AddListener(() =>
            {
                float restorePlayTime = SaveManager.Current.PlayTime;

                // Reloads the data tables before simulating 30 days at a multiplier of 8.
                Techs.Reload();
                Dinos.Reload();
                BuildingTypes.Reload();
                Ages.Reload();
                Worlds.Reload();

                IncrementalSimulator.Settings simulatorSettings = new IncrementalSimulator.Settings();
                simulatorSettings.Multiplier = 8;
                simulatorSettings.Duration = TimeSpan.FromDays(30);

                IncrementalSimulator.Simulate(simulatorSettings);

                SaveManager.Current.PlayTime = restorePlayTime;
                SaveManager.Save(true);
                Application.Quit();
            });
        }

        // The backup file is checked only once, at Start. Without it the button stays
        // non-interactable and gets no listener.
        if (File.Exists(SaveManager.SaveGamePathBak))
        {
            LoadBackup.interactable = true;
            LoadBackup.onClick.AddListener(() =>
            {
                SaveManager.Current = SaveManager.GetBackup();
                SaveManager.Save(true);
                Application.Quit();
            });
        }
        else
        {
            LoadBackup.interactable = false;
        }
    }

    public override bool HandlesBackButton { get { return true; } }
    public override void OnBackButton() { Pop(); }

    /// <summary>
    /// Sends the buffer with PUT, logs the error or success, then disposes the request.
    /// </summary>
    IEnumerator UploadBuffer(byte[] buffer)
    {
        UnityWebRequest www = UnityWebRequest.Put("http://uploads.example/savegames", buffer);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            Debug.Log("Upload complete!");
        }
        www.Dispose();
    }
}

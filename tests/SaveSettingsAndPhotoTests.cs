/*
 * Covers save persistence and recovery, the settings and debug panels, reminders scheduled on
 * focus loss, photo mode, codes and the back key. Facts usually end with Restart or StartAfterQuit
 * and then compare SaveManager.Current and State with values taken before. Some read the main,
 * second and backup save files directly. The debug actions request a quit, after which
 * StartAfterQuit begins a new run from whatever was written. Scheduled notifications, shares and
 * console output are read back for the asserts.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using I2.Loc;
using Prime31;
using UnityEngine;
using Xunit;

public class SaveSettingsAndPhotoTests : GameTest
{
    static SecretSettingsPanel Secret => Gui.Views.SecretSettings;

    /// <summary>
    /// Reads the tap amount straight from a save object, so a save parsed from a backup file can be
    /// checked too.
    /// </summary>
    static double Taps(SaveGame save) => save.IncrementalState.GetAmount(IncrementalCurrency.Taps).Amount.Value;

    // Nothing in the game opens the debug screen; a build that shows it pushes it.
    static void OpenSecretSettings()
    {
        Secret.Push();
        // One frame lets the pushed panel show before its buttons are clicked.
        Engine.Frame();
    }

    [Fact]
    public void ARestartBringsBackEverythingThePlayerHad()
    {
        StartGame();
        Rich();
        var workplace = ResourceList<BuildingType, BuildingTypes>.ByName("Workplace1");
        for (int i = 0; i < 3; i++)
        {
            State.Buy(workplace.IncrementalUpgrade);
        }
        Game.Instance.BuyDino();
        State.Buy(ResourceList<Tech, Techs>.ByName("Cloth").IncrementalUpgrade);
        // A bare generic upgrade that carries the moon state's name is enough to unlock that
        // state.
        State.Unlock(new IncrementalUpgrade { Type = IncrementalUpgradeType.Generic, Name = IncrementalState.MOON_STATE_NAME });
        MissionsManager.Inst.MissionEvent(MissionData.MissionType.SharePhoto);
        SaveGame save = SaveManager.Current;
        save.SetAchievement((Achievements.AchievementType)3, true);
        save.HoldTutorialComplete = true;
        save.HardCurrency = 7;
        save.AdBoostEndTime = new DateTime(2040, 1, 2, 3, 4, 5);
        // The amounts and the Cloth multiplier are captured as values before the restart. The dino
        // state object is kept too, and its name and multipliers are compared afterwards.
        var before = (Amounts: State.Amounts.Select(a => a.Amount.Value).ToList(), Dino: State.DinoStates[0],
            Tech: State.GetTechState("Cloth").Multiplier.Value, save.PlayTime);

        Restart();

        save = SaveManager.Current;
        Assert.Equal(before.Amounts, State.Amounts.Select(a => a.Amount.Value));
        Assert.Equal(3, State.GetBuildingOfType(workplace).ImprovementLevel);
        Assert.NotNull(Game.Instance.World.BuildingSites.First(s => s.BuildingType == "Workplace1").BuildingBehaviour);
        Assert.Equal(before.Dino.Name, Game.Instance.World.Dinos.Single().Dino.Name);
        Assert.Equal(before.Dino.Multipliers.Select(m => (m.TargetName, m.Value.Value)), State.DinoStates[0].Multipliers.Select(m => (m.TargetName, m.Value.Value)));
        Assert.Equal(before.Tech, State.GetTechState("Cloth").Multiplier.Value);
        Assert.True(State.IsGenericUnlocked(IncrementalState.MOON_STATE_NAME));
        Assert.Equal(1, save.MissionData.missionAmounts[MissionData.MissionType.SharePhoto]);
        Assert.True(save.HasAchieved((Achievements.AchievementType)3) && save.HoldTutorialComplete);
        Assert.Equal(7, save.HardCurrency);
        Assert.Equal(new DateTime(2040, 1, 2, 3, 4, 5), save.AdBoostEndTime);
        // Play time only grows, so the restarted value is compared with >=.
        Assert.True(save.PlayTime >= before.PlayTime);
    }

    [Fact]
    public void AMainFileThatDoesNotParseFallsBackToTheSecondCopyAndIsNotBackedUp()
    {
        StartGame();
        // The two taps are written to both save files, which must hold identical bytes.
        State.Click(2);
        Game.Instance.SaveIncremental();
        Assert.Equal(File.ReadAllBytes(SaveManager.SaveGamePath2), File.ReadAllBytes(SaveManager.SaveGamePath));

        // Cut short, as a write that never finished leaves it.
        File.WriteAllBytes(SaveManager.SaveGamePath, File.ReadAllBytes(SaveManager.SaveGamePath).Take(6).ToArray());
        StartAfterQuit();

        // The cut main file does not parse, so the second copy's two taps are loaded, and no
        // backup is made from the bad file.
        Assert.Equal(2, Taps(SaveManager.Current));
        Assert.False(File.Exists(SaveManager.SaveGamePathBak));
    }

    [Fact]
    public void TheBackupIsTheFirstGoodMainFileAndIsCopiedOnlyOnce()
    {
        StartGame();
        // After the first restart, the main file holds 1 tap and is copied as the backup. The
        // second restart holds 2 taps, but the backup still reads 1.
        State.Click();
        Restart();
        State.Click();
        Restart();

        Assert.Equal(2, Taps(SaveManager.Current));
        Assert.Equal(1, Taps(SaveGame.FromData(File.ReadAllBytes(SaveManager.SaveGamePathBak), out _)));
    }

    [Fact]
    public void SettingsTogglesMusicAndSoundAndSignsInAndOut()
    {
        StartGame();
        var settings = Gui.Views.Settings;
        var mixer = Game.Instance.AudioMixer;

        Click(Gui.Views.MainMenu.Settings.Button);
        Assert.True(settings.Visible);
        Assert.Equal(ScriptLocalization.Login, settings.GooglePlayText.text);
        // Restoring purchases is offered on Apple's platforms only.
        Assert.False(settings.RestorePurchases.gameObject.activeInHierarchy);

        Click(settings.Music);
        Click(settings.SFX);
        // Both toggles are switched off in the panel and in the save, and both exposed mixer
        // volumes read -80.
        Assert.False(settings.Music.Toggle || settings.SFX.Toggle || SaveManager.Current.Music || SaveManager.Current.SFX);
        Assert.Equal(new[] { -80f, -80f }, new[] { mixer.Values["MusicVolume"], mixer.Values["SFXVolume"] });

        // The hidden button signs in on one click and out on the next, and the text switches
        // between Login and Logout.
        Click(settings.HiddenButton);
        Assert.Equal(ScriptLocalization.Logout, settings.GooglePlayText.text);
        Click(settings.HiddenButton);
        Assert.Equal(ScriptLocalization.Login, settings.GooglePlayText.text);
    }

    [Fact]
    public void SecretResetClearsTheGameButKeepsThePlayTimeAndQuits()
    {
        StartGame();
        // The taps and 120 frames give the run something to clear and some play time to keep.
        State.Click(5);
        Frames(120);
        OpenSecretSettings();
        // LoadBackup cannot be clicked on this first run.
        Assert.False(Secret.LoadBackup.interactable);
        float playTime = SaveManager.Current.PlayTime;

        Click(Secret.ResetButton);
        Assert.True(Engine.QuitRequested);
        // The host ends its run as a device does after a quit: with no pause, so no save.
        Program.Stop();
        StartAfterQuit();

        Assert.Equal(0, Taps(SaveManager.Current));
        Assert.True(SaveManager.Current.PlayTime >= playTime);
    }

    [Fact]
    public void SecretSimulateSavesASimulatedGameKeepingThePlayTimeAndQuits()
    {
        StartGame();
        Frames(120);
        float playTime = SaveManager.Current.PlayTime;
        OpenSecretSettings();

        // The portal asks for a workplace that a new game has not bought.
        GenericResource portal = GenericResources.ByName("MarsPortal");
        (portal.RequireType, portal.RequireName) = (IncrementalUpgradeType.Building, "Workplace2");
        try
        {
            Click(Secret.SimulateButton);
        }
        finally
        {
            GenericResources.Reload();
        }
        Assert.True(Engine.QuitRequested);
        StartAfterQuit();

        Assert.True(SaveManager.Current.StartTutorialComplete);
        Assert.NotEmpty(State.Buildings);
        Assert.True(SaveManager.Current.PlayTime >= playTime);
    }

    [Fact]
    public void SecretGetGiftShowsTheGiftAndUploadLogsTheErrorWithNoNetwork()
    {
        StartGame();
        Frames(40);
        Assert.False(Gui.Views.MainMenu.NewMarker.activeSelf);
        OpenSecretSettings();
        var log = new StringWriter();
        var console = Console.Out;
        // The console is redirected so that the upload's logged outcome can be searched. It is
        // restored in the finally block, so later output reaches the real console.
        Console.SetOut(log);
        try
        {
            Click(Secret.GetGiftButton);
            Click(Secret.UploadSaveGame);
            // The request's outcome (the failed lookup of its host, an HTTP error or the success) comes
            // in real time, so each frame waits 10 ms.
            RunUntil(() =>
            {
                Thread.Sleep(10);
                // The wait ends at the first of the three markers in the log, or after 3000
                // frames.
                return new[] { "uploads.example", "HTTP/", "Upload complete" }.Any(log.ToString().Contains);
            }, 3000);
        }
        finally
        {
            Console.SetOut(console);
        }

        Frames(40);
        // With no network the upload must not succeed, while the gift still turns on the main
        // menu's new marker.
        Assert.DoesNotContain("Upload complete", log.ToString());
        Assert.True(Gui.Views.MainMenu.NewMarker.activeSelf);
    }

    [Fact]
    public void SecretLoadBackupRestoresEachBackupOnceAndQuits()
    {
        StartGame();
        // One tap goes into the file that the next start backs up.
        State.Click();
        // The next start backs up again, and that backup restores too.
        for (int i = 0; i < 2; i++)
        {
            Restart();
            // The four extra taps give 5, which the restored backup replaces with 1. Loading the
            // backup deletes the backup file and requests a quit.
            State.Click(4);
            OpenSecretSettings();

            Click(Secret.LoadBackup);
            Assert.True(Engine.QuitRequested);
            Assert.False(File.Exists(SaveManager.SaveGamePathBak));
            StartAfterQuit();

            Assert.Equal(1, Taps(SaveManager.Current));
        }
    }

    [Fact]
    public void LosingFocusSchedulesChainedRemindersAndRegainingItCancelsThem()
    {
        StartGame();
        Rich();
        // The ad boost ends in two hours, so its reminder is the first one scheduled.
        SaveManager.Current.AdBoostEndTime = DateTime.Now + TimeSpan.FromHours(2);

        Engine.SendApplicationFocus(false);
        var ids = EtceteraAndroid.Scheduled.Keys.ToList();
        var scheduled = EtceteraAndroid.Scheduled.Values.ToList();
        // The first two subtitles are the ad boost end and the next age, and the third belongs to
        // a building type.
        Assert.Equal(new[] { ScriptLocalization.NotificationAdBoostEnd, State.NextAge().Notification }, scheduled.Take(2).Select(n => n.subtitle));
        Assert.Contains(ResourceList<BuildingType, BuildingTypes>.List, t => t.Notification == scheduled[2].subtitle);
        // Exactly three notifications are scheduled. The first cancels none (-1), and each later
        // one cancels the one before it, which makes a chain.
        Assert.Equal(new[] { -1, ids[0], ids[1] }, scheduled.Select(n => n.cancelsNotificationId));

        Engine.SendApplicationFocus(true);
        Assert.Empty(EtceteraAndroid.Scheduled);
    }

    [Fact]
    public void PhotoModeCyclesTheDinosTakesAPictureSharesItAndGoesBack()
    {
        StartGame();
        Rich();
        // Two dinos are bought, and each unlock panel is closed, so the camera has two dinos to
        // cycle through.
        for (int i = 0; i < 2; i++)
        {
            Game.Instance.BuyDino();
            Engine.Run(1f);
            Click(Gui.Views.DinoUnlock.CloseButton);
        }
        var camera = Gui.Views.DinoCamera;
        var dinos = Game.Instance.World.Dinos;

        // No button opens it in this build (the top bar hides its camera button). In a language
        // other than English its hint, whose text has no term, stays hidden.
        LocalizationManager.CurrentLanguage = "Spanish";
        camera.Show();
        LocalizationManager.CurrentLanguage = "English";
        Assert.False(camera.TutorialParent.activeSelf);
        // After four seconds the camera follows the second dino, and Next switches it to the
        // first.
        Engine.Run(4f);
        Assert.True(Following(dinos[1]));
        Click(camera.NextButton);
        Engine.Run(2f);
        Assert.True(Following(dinos[0]));

        Click(camera.TakePictureButton);
        Assert.True(Gui.Views.DinoPhoto.Visible);
        string path = Path.Combine(DataPath, "photo.png");
        byte[] png = File.ReadAllBytes(path);
        Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0, 0, 0x04, 0x38, 0, 0, 0x07, 0x80 }, png.Take(4).Concat(png.Skip(16).Take(8)));

        Click(Gui.Views.DinoPhoto.ShareButton);
        var share = NativeShare.Shares.Single();
        Assert.Equal((path, ScriptLocalization.PhotoShareText), (share.Files.Single(), share.Text));
        // Sharing records the SharePhoto mission event.
        Assert.True(SaveManager.Current.MissionData.missionEvents[MissionData.MissionType.SharePhoto]);

        Click(Gui.Views.DinoPhoto.DiscardButton);
        Engine.Run(2f);
        // Discarding the photo returns to the camera, still on the first dino.
        Assert.True(camera.Visible && Following(dinos[0]));
    }

    /// <summary>
    /// A dino counts as followed when the camera is visible and its pivot is strictly closer to
    /// that dino than to any other. With a single dino, this holds whenever the camera is visible.
    /// </summary>
    static bool Following(DinoBehaviour dino)
    {
        Vector3 pivot = Gui.Views.DinoCamera.CameraPivot.position;
        return Gui.Views.DinoCamera.Visible && Game.Instance.World.Dinos.All(d => d == dino
            || Vector3.Distance(pivot, dino.transform.position) < Vector3.Distance(pivot, d.transform.position));
    }

    [Fact]
    public void PhotoModeIsRefusedWithNoDinos()
    {
        StartGame();
        Gui.Views.DinoCamera.Show();
        // With no dinos, Show leaves the camera hidden.
        Assert.False(Gui.Views.DinoCamera.Visible);
    }

    [Theory]
    [InlineData("{\"diamonds\":5,\"prestige\":3}", 5, 3)]
    [InlineData("", 0, 0)]
    public void ACodeAddsItsDiamondsAndPrestigeAndSaves(string code, int diamonds, double prestige)
    {
        StartGame();
        new CodeResult(code).Apply();
        StartAfterQuit();

        Assert.Equal(diamonds, SaveManager.Current.HardCurrency);
        Assert.Equal(prestige, State.PrestigePoints.Value);
    }

    [Fact]
    public void TheBackKeyClosesTheTopPanelElseAsksToExit()
    {
        StartGame();
        // The cast reaches the Yes and No buttons of the exit panel.
        var exit = (ConfirmExitPanel)Gui.Views.ConfirmExit;
        Click(Gui.Views.MainMenu.Settings.Button);
        Assert.True(Gui.Views.Settings.Visible);

        // The first Escape only closes the open settings panel.
        Input.PressKey(KeyCode.Escape);
        Frames(60);
        Assert.False(Gui.Views.Settings.Visible);
        Assert.False(exit.Visible);

        // With no panel open, Escape asks to exit; No dismisses the prompt, and Yes after a third
        // Escape requests the quit.
        Input.PressKey(KeyCode.Escape);
        Frames(60);
        Assert.True(exit.Visible);
        Click(exit.NoButton);
        Frames(60);
        Assert.False(exit.Visible);

        Input.PressKey(KeyCode.Escape);
        Frames(60);
        Click(exit.YesButton);
        Assert.True(Engine.QuitRequested);
    }
}

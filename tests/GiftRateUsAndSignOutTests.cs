/*
 * Drives a fresh game with the player's taps and clicks, then checks five features: the gift due
 * after the start tutorial, the rating prompt that follows the next dino, signing out of game
 * services, the time-warp offer's wait in a zone ahead of UTC, and the next-age reminder.
 * PlayTheStartTutorial and BuyADinoAndClose are the shared steps, and they work through the views
 * in Gui.Views. Restart pauses the app so the game saves. StartAfterQuit starts again from disk
 * without that save. Some tests set fields on SaveManager.Current before StartGame.
 */
using System;
using System.Collections.Generic;
using Achievements;
using I2.Loc;
using Prime31;
using UnityEngine;
using Xunit;

public class GiftRateUsAndSignOutTests : GameTest
{
    static GuiViews Views => Gui.Views;
    static SaveGame Save => SaveManager.Current;

    /// <summary>Plays the start tutorial of a fresh game through, rich enough to buy at each step.</summary>
    static void PlayTheStartTutorial()
    {
        Rich();
        // Taps while the tap-the-world prompt shows, at most ten times; if it still shows after
        // that, the later clicks and the final StartTutorialComplete assert fail instead of the
        // loop running on.
        for (int i = 0; i < 10 && Views.StartTutorial.TapTheWorld.activeSelf; i++)
        {
            TapPlanet(1);
        }
        BuyADinoAndClose();
        // Builds on the first site, which the Rich() call above pays for.
        Click(Game.Instance.World.BuildingSites[0].BuildButton.BuildButton);
        Frames(2);
        Click(Views.BuildingCreate.CloseButton);
        Frames(60);
        var workplace = State.GetBuildingOfType(ResourceList<BuildingType, BuildingTypes>.ByName("Workplace1"));
        BuildingHUDStats hud = Views.BuildingStats.GetBuildingHud(workplace);
        // The workplace HUD's improve button is clicked twice, and each Click runs one frame after
        // it.
        Click(hud.ImproveButton);
        Click(hud.ImproveButton);
        Frames(60);
        Assert.True(Save.StartTutorialComplete);
    }

    /// <summary>A tap, whose change shows the dino button, then a dino bought and its panel closed.</summary>
    static void BuyADinoAndClose()
    {
        TapPlanet(1);
        Click(Views.BuildingStats.DinoUnlockButton.Button);
        Click(Views.DinoUnlock.CloseButton);
        Frames(60);
    }

    [Fact]
    public void AfterTheStartTutorialTheGiftIsDueAndOpensOnce()
    {
        StartGame();
        Frames(40);
        // Before the tutorial is done, the main menu shows no new marker.
        Assert.False(Views.MainMenu.NewMarker.activeSelf);

        PlayTheStartTutorial();
        Frames(40);
        Assert.True(Views.MainMenu.NewMarker.activeSelf);
        Assert.True(Views.MainMenu.VisitShopForGiftTutorial.activeSelf);
        Click(Views.MainMenu.Shop.Button);
        Click(Views.Shop.OpenGiftButton);
        // The gift is checked through the save's hard currency, which reads 10 once the gift is
        // opened.
        Assert.Equal(10, Save.HardCurrency);

        // After a pause and restart, the opened gift stays opened: there is no marker and no gift
        // section in the shop.
        Restart();
        Frames(40);
        Assert.False(Views.MainMenu.NewMarker.activeSelf);
        Click(Views.MainMenu.Shop.Button);
        Assert.False(Views.Shop.GiftSection.activeSelf);
    }

    [Fact]
    public void ASaveWhoseTutorialWasAlreadyDoneGetsItsFirstGiftOnLoad()
    {
        // Set before StartGame, so the game starts with the tutorial already marked done and none
        // is played.
        Save.StartTutorialComplete = true;
        StartGame();
        Frames(40);
        Assert.True(Views.MainMenu.NewMarker.activeSelf);
    }

    [Fact]
    public void TheFirstDinoAfterTheStartTutorialAsksForARatingAndRatingOpensTheStoreForGood()
    {
        StartGame();
        PlayTheStartTutorial();
        Assert.False(Views.RateUs.Visible);

        BuyADinoAndClose();
        Assert.True(Views.RateUs.Visible);
        Click(Views.RateUs.RateButton);
        Frames(60);
        Assert.False(Views.RateUs.Visible);
        // The only URL opened is the market link built from Application.identifier.
        Assert.Equal(new[] { "market://details?id=" + Application.identifier }, Application.OpenedURLs);

        // After a restart, another dino brings no prompt, so having rated is kept in the save.
        Restart();
        Rich();
        BuyADinoAndClose();
        Assert.False(Views.RateUs.Visible);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void LaterOrTheBackKeyClosesTheRatingPromptAndAsksADayLater(bool backKey)
    {
        // The tutorial's end pushes the tech list; the prompt shown over its open lists is on top.
        StartGame();
        PlayTheStartTutorial();
        // Opening the first tech age's list puts open lists under the prompt. The asserts below
        // can then check that closing the prompt leaves the techs showing and opens no exit
        // confirmation.
        Click(Views.TechList.GetComponentsInChildren<TechAgeItem>()[0].Toggle);
        BuyADinoAndClose();
        Assert.True(Views.RateUs.Visible);

        if (backKey)
        {
            // Escape is the back key; only the topmost view, the prompt, may close.
            Input.PressKey(KeyCode.Escape);
            Frames(60);
        }
        else
        {
            Click(Views.RateUs.LaterButton);
            Frames(60);
        }
        Assert.False(Views.RateUs.Visible);
        Assert.True(Views.TechList.TechsVisible);
        Assert.False(Views.ConfirmExit.Visible);
        Assert.Empty(Application.OpenedURLs);

        Restart();
        // The next prompt is stamped 24 hours after the close. The stamp comes before now, so it
        // falls within the 0.1-hour window below now plus 24 hours; for example, a close at 10:00
        // gives a time near 10:00 the next day.
        Assert.InRange(Save.NextRateUsTime, DateTime.Now.AddHours(23.9), DateTime.Now.AddHours(24));
        Rich();
        // A dino bought before that time brings no prompt.
        BuyADinoAndClose();
        Assert.False(Views.RateUs.Visible);
    }

    [Fact]
    public void AfterSigningOutNothingIsReportedUntilTheNextSignIn()
    {
        StartGame();
        Click(Views.MainMenu.Settings.Button);
        Click(Views.Settings.HiddenButton);
        Click(Views.Settings.HiddenButton);
        // After these two clicks the text reads Login, which is the signed-out state the rest of
        // the test relies on.
        Assert.Equal(ScriptLocalization.Login, Views.Settings.GooglePlayText.text);
        Click(Views.MainMenu.Settings.Button);

        // Fifteen taps pay for the first building. The save records the achievement, but
        // Social.Reports stays empty because progress is only accepted while signed in.
        TapPlanet(15);
        Click(Game.Instance.World.BuildingSites[0].BuildButton.BuildButton);
        Frames(60);
        Assert.True(Save.HasAchieved(AchievementType.BuildWorkplace1));
        Assert.Empty(Social.Reports);

        Click(Views.BuildingCreate.CloseButton);
        Frames(60);
        Click(Views.MainMenu.Settings.Button);
        // One more click signs in again. The achievement earned while signed out is then reported
        // once, at 100.
        Click(Views.Settings.HiddenButton);
        Assert.Equal(new[] { new KeyValuePair<string, double>("ACHIEVEMENT_ID_BUILD_WORKPLACE_1", 100) }, Social.Reports);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ADeclinedOrTakenTimeWarpOfferWaitsTheIntervalInAZoneAheadOfUtc(bool take)
    {
        string zone = Environment.GetEnvironmentVariable("TZ");
        // Asia/Shanghai is ahead of UTC. ClearCachedData makes TimeZoneInfo read the changed TZ,
        // and the finally block restores both.
        Environment.SetEnvironmentVariable("TZ", "Asia/Shanghai");
        TimeZoneInfo.ClearCachedData();
        try
        {
            Save.StartTutorialComplete = true;
            StartGame();
            Click(Views.TopBar.AdTimewarpButton);
            // Whichever answer is given, taking the ad or closing, the same wait must start.
            Click(take ? Views.AdTimewarp.AdButton : Views.AdTimewarp.CloseButton);
            // Quit at once: the offer's stamp is the one in the save.
            StartAfterQuit();
            // Clicked again right after the restart, the offer stays closed because the interval
            // has not passed, even with local time ahead of UTC.
            Click(Views.TopBar.AdTimewarpButton);
            Frames(1);
            Assert.False(Views.AdTimewarp.Visible);
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }
    }

    [Fact]
    public void AFreshGameSchedulesNoNextAgeReminder()
    {
        StartGame();
        // A focus loss is sent so that any reminders the game schedules on it are in
        // EtceteraAndroid.Scheduled before the check.
        Engine.SendApplicationFocus(false);
        Assert.DoesNotContain(EtceteraAndroid.Scheduled.Values, n => n.subtitle == State.NextAge().Notification);
    }
}

/*
 * Tests for the diamond shop, the daily gift, paid packs, the ad boost and the ad time warp, all
 * driven through the interface the way a player would use it. Each test sets fields on the current
 * save, starts the game, then clicks views and checks two things: the text the views show and the
 * values in the save. Most tests finish with a restart and check the save again, so every purchase
 * must be written to the save and survive the restart. Earnings are measured as the change in the
 * Taps amount, counting one dino's auto tap once a second and multiplying by the active
 * multiplier.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopAndAdsTests : GameTest
{
    /// <summary>
    /// Shorthands shared by every test. Save is read afresh on each use, so after a restart it
    /// returns the save that was reloaded.
    /// </summary>
    static GuiViews Views => Gui.Views;
    static SaveGame Save => SaveManager.Current;
    static double Taps => State.GetAmount(IncrementalCurrency.Taps).Amount.Value;

    /// <summary>Starts a game whose save holds these diamonds and one dino (one auto tap a second).</summary>
    void StartWithADino(int diamonds = 0, bool tutorialDone = false)
    {
        // The save is filled in before StartGame, so the game loads these values the same way it
        // would load a stored save.
        Save.HardCurrency = diamonds;
        Save.StartTutorialComplete = tutorialDone;
        StartGame();
        // Unlocking the first dino gives a steady one auto tap a second, which the earnings checks
        // below use as their base.
        State.Unlock(ResourceList<Dino, Dinos>.List[0].IncrementalUpgrade);
        Frames(1);
    }

    /// <summary>
    /// Only active items are searched, and Single throws when no active item has this title or when
    /// several do.
    /// </summary>
    static ShopPanelItem ShopItem(string title) =>
        Views.Shop.GetComponentsInChildren<ShopPanelItem>(false).Single(i => i.Title.text == title);

    [Fact]
    public void ShopItemsTakeTheirDiamondsForAMultiplierAndADayOfEarnings()
    {
        StartWithADino(diamonds: 30);
        Click(Views.MainMenu.Shop.Button);
        Assert.True(Views.Shop.Visible);
        // The shop must list exactly its active items, in the same order as ShopItems.List.
        Assert.Equal(ShopItems.List.Select(i => i.Title), Views.Shop.GetComponentsInChildren<ShopPanelItem>(false).Select(i => i.Title.text));
        Assert.Equal("30", Shown(Views.Shop.HardCurrencyText));
        Assert.Equal("20", Shown(ShopItem("Multiplier +3").Cost));
        Assert.Equal("40 diamonds, 1 day time warp, Multiplier +12", Shown(Views.Shop.StarterPackDescription));

        // Multiplier +3 costs 20 diamonds, so 30 − 20 leaves 10. After that, one tap on the planet
        // adds 3 taps instead of 1.
        Click(ShopItem("Multiplier +3").Button);
        Assert.Equal("10", Shown(Views.Shop.HardCurrencyText));
        Assert.True(Views.Shop.Multiplier.gameObject.activeSelf);
        Assert.Equal("x3", Shown(Views.Shop.Multiplier));
        double before = Taps;
        TapPlanet(1);
        Assert.Equal(before + 3, Taps);

        before = Taps;
        // The 10 remaining diamonds pay for the time warp and bring the balance to 0. A day is
        // 86400 s at 1 tap/s × 3, which gives 259200 taps. The upper bound allows 3 more for one
        // auto tap landing during the frame.
        Click(ShopItem("1 day time warp").Button);
        Assert.Equal("0", Shown(Views.Shop.HardCurrencyText));
        Assert.InRange(Taps - before, 3 * 86400, 3 * 86400 + 3);

        // Diamonds and the multiplier must both come back from the save unchanged after the
        // restart.
        Restart();
        Assert.Equal(0, Save.HardCurrency);
        Assert.Equal(3, Save.Multiplier);
    }

    /// <summary>
    /// Three cases: the shop prompt answered yes, the shop prompt answered no, and the ad boost's
    /// in-app button answered yes. 5 diamonds is less than the 20 for the multiplier and the 30 for
    /// the in-app boost.
    /// </summary>
    [Theory]
    [InlineData(true, false)]
    [InlineData(false, false)]
    [InlineData(true, true)]
    public void WithTooFewDiamondsNothingIsTakenAndThePromptLeadsToTheStore(bool yes, bool adBoost)
    {
        StartWithADino(diamonds: 5);
        if (adBoost)
        {
            Click(Views.MainMenu.AdBoost.Button);
            Click(Views.AdBoost.InAppButton);
        }
        else
        {
            Click(Views.MainMenu.Shop.Button);
            Click(ShopItem("Multiplier +3").Button);
        }
        // When the balance is too low, the prompt opens and nothing changes. Diamonds, the
        // multiplier, the boost multiplier of 2 and the boost's expired end time all stay as they
        // were.
        Assert.True(Views.HardCurrencyPrompt.Visible);
        Assert.Equal(5, Save.HardCurrency);
        Assert.Equal(0, Save.Multiplier);
        Assert.Equal(2, Save.AdBoostMultiplier);
        Assert.True(Save.AdBoostEndTime < DateTime.Now);

        // Only Yes goes on to the diamond store. Either answer closes the prompt.
        Click(yes ? Views.HardCurrencyPrompt.YesButton : Views.HardCurrencyPrompt.NoButton);
        Assert.False(Views.HardCurrencyPrompt.Visible);
        Assert.Equal(yes, Views.HardCurrencyStore.Visible);
    }

    [Fact]
    public void ADueGiftIsMarkedAndOpeningItGivesDiamondsUntilTheNextDay()
    {
        // A gift time one minute in the past counts as due as soon as the game starts.
        Save.NextGiftTime = DateTime.Now.AddMinutes(-1);
        StartGame();
        // The main menu's new marker shows up only after some frames have run, not on the first
        // one.
        Frames(40);
        Assert.True(Views.MainMenu.NewMarker.activeSelf);

        Click(Views.MainMenu.Shop.Button);
        Assert.True(Views.Shop.GiftSection.activeSelf);
        // Opening the gift adds 10 diamonds and hides the gift section. A second click then leaves
        // the balance at 10, so the gift cannot be taken twice.
        Click(Views.Shop.OpenGiftButton);
        Assert.True(Views.HardCurrencyGifted.Visible);
        Assert.Equal("+10", Shown(Views.HardCurrencyGifted.MessageText));
        Assert.Equal("10", Shown(Views.Shop.HardCurrencyText));
        Assert.False(Views.Shop.GiftSection.activeSelf);
        Click(Views.Shop.OpenGiftButton);
        Assert.Equal(10, Save.HardCurrency);
        Frames(40);
        Assert.False(Views.MainMenu.NewMarker.activeSelf);

        Restart();
        Assert.Equal(10, Save.HardCurrency);
        // The next gift is set about a day after it was opened. The assertions check this against
        // the moment of the restart.
        Assert.InRange(Save.NextGiftTime, DateTime.Now.AddHours(23.9), DateTime.Now.AddHours(24));
        Click(Views.MainMenu.Shop.Button);
        Assert.False(Views.Shop.GiftSection.activeSelf);
    }

    [Fact]
    public void PaidPacksAreCreditedOnlyWhenTheStoreAnswers()
    {
        StartWithADino();
        Click(Views.MainMenu.Shop.Button);
        Click(Views.Shop.MoreHardCurrency);
        var items = Views.HardCurrencyStore.GetComponentsInChildren<HardCurrencyStoreItem>(false);
        // The store lists five packs, with prices and rewards given in the same order.
        Assert.Equal(new[] { "5元", "10元", "20元", "50元", "60元" }, items.Select(i => i.Price.text));
        Assert.Equal(new[] { "55", "115", "240", "625", "1300" }, items.Select(i => Shown(i.Reward)));
        Assert.Equal("0", Shown(Views.HardCurrencyStore.TotalText));

        // Buying only asks the platform billing for the product id. Neither diamonds nor the
        // multiplier change until purchase_result comes back.
        Click(items[1].Button);
        Click(Views.Shop.StarterPackButton);
        Assert.Contains("org.roid.hms.billing.HMSBillingManager.payHMS(diamonds115)", AndroidJavaObject.Calls);
        Assert.Contains("org.roid.hms.billing.HMSBillingManager.payHMS(staterpack)", AndroidJavaObject.Calls);
        Assert.Equal(0, Save.HardCurrency);
        Assert.Equal(0, Save.Multiplier);

        // The store's answer for diamonds115 is what credits the 115 diamonds and shows the
        // purchased popup.
        items[1].purchase_result("diamonds115");
        Assert.True(Views.HardCurrencyPurchased.Visible);
        Assert.Equal("+115", Shown(Views.HardCurrencyPurchased.MessageText));
        Assert.Equal("115", Shown(Views.Shop.HardCurrencyText));
        double before = Taps;
        // The starter pack adds 40 diamonds (115 + 40 = 155), sets the multiplier to x12 and runs
        // a one-day time warp. That warp is 12 × 86400 taps at 1 tap/s × 12, plus up to one
        // frame's auto tap.
        Views.Shop.purchase_result("staterpack");
        Assert.Equal("155", Shown(Views.Shop.HardCurrencyText));
        Assert.Equal("x12", Shown(Views.Shop.Multiplier));
        Assert.True(Views.Timewarp.Visible);
        Assert.InRange(Taps - before, 12 * 86400, 12 * 86400 + 12);

        Restart();
        Assert.Equal(155, Save.HardCurrency);
        Assert.Equal(12, Save.Multiplier);

        // The purchase's revenue is reported with a decimal point in any locale.
        CultureInfo culture = CultureInfo.CurrentCulture;
        // de-DE writes 10.5 as "10,5". This checks that the revenue is formatted without regard to
        // the current culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            AppsFlyerIntegration.TrackIAP(new PurchaseEventArgs(new Product(new ProductDefinition("diamonds115"), new ProductMetadata(10.5m, "CNY"))));
        }
        finally
        {
            // Restoring the culture in a finally block keeps a failed call from leaving de-DE
            // active for later tests.
            CultureInfo.CurrentCulture = culture;
        }
        Assert.Equal("10.5", AppsFlyer.Events.Last().Value["af_revenue"]);
    }

    /// <summary>
    /// The limit is four videos a day. After the first, "3 videos left today" shows, and before any
    /// video the text is empty.
    /// </summary>
    [Fact]
    public void AWatchedBoostDoublesEarningsForFiveHoursAndCountsTheVideo()
    {
        StartGame();
        Click(Views.MainMenu.AdBoost.Button);
        Frames(30);
        Assert.True(Views.AdBoost.Visible);
        Assert.Equal("x2 for 5 hours", Shown(Views.AdBoost.MessageText));
        Assert.Equal("", Shown(Views.AdBoost.VideosLeftText));

        Click(Views.AdBoost.AdButton);
        Assert.True(Views.OfflineReward.Visible);
        Assert.Equal("3 videos left today", Shown(Views.AdBoost.VideosLeftText));
        // The boost ends 5 hours after the video, and both timers count down from that end time.
        Assert.InRange(Save.AdBoostEndTime, DateTime.Now.AddHours(4.99), DateTime.Now.AddHours(5));
        Frames(40);
        Assert.StartsWith("04:59:5", Shown(Views.MainMenu.AdBoostTimer));
        Assert.StartsWith("04:59:5", Shown(Views.AdBoost.TimerText));
        double before = Taps;
        // The boost doubles each tap, so one tap adds 2.
        TapPlanet(1);
        Assert.Equal(before + 2, Taps);

        Restart();
        // The daily video count and the UseBoost mission both go up once and are saved.
        Assert.Equal(1, Save.AdBoostDayCount);
        Assert.Equal(1, Save.MissionData.missionAmounts[MissionData.MissionType.UseBoost]);
        Assert.True(Save.AdBoostEndTime > DateTime.Now.AddHours(4.9));
    }

    /// <summary>
    /// A running boost that ends at now + 2 h is extended by 5 h, which gives now + 7 h, not now +
    /// 5 h.
    /// </summary>
    [Fact]
    public void ABoostExtendsFromTheLaterOfNowAndTheRunningBoost()
    {
        Save.AdBoostEndTime = DateTime.Now.AddHours(2);
        StartGame();
        Click(Views.MainMenu.AdBoost.Button);
        Click(Views.AdBoost.AdButton);
        Assert.InRange(Save.AdBoostEndTime, DateTime.Now.AddHours(6.99), DateTime.Now.AddHours(7));
    }

    /// <summary>
    /// Worked cases: 2 watched today becomes 3, leaving 1. 3 watched today becomes 4, leaving none.
    /// 4 watched yesterday resets, becomes 1 and leaves 3.
    /// </summary>
    [Theory]
    [InlineData(0, 2, 3, "1 video left today")]
    [InlineData(0, 3, 4, "No videos left today")]
    [InlineData(1, 4, 1, "3 videos left today")]
    public void VideosAreCountedPerDay(int daysAgo, int watched, int count, string shown)
    {
        Save.AdBoostLastVideoTime = DateTime.Now.AddDays(-daysAgo);
        Save.AdBoostDayCount = watched;
        StartGame();
        Click(Views.MainMenu.AdBoost.Button);
        Click(Views.AdBoost.AdButton);
        Assert.Equal(count, Save.AdBoostDayCount);
        Assert.Equal(shown, Shown(Views.AdBoost.VideosLeftText));
    }

    /// <summary>
    /// The in-app boost takes exactly the 30 diamonds it costs, sets a x4 multiplier and applies it
    /// for 5 hours, just as a watched video does.
    /// </summary>
    [Fact]
    public void TheInAppBoostBuysABiggerBoostAndAppliesIt()
    {
        Save.HardCurrency = 30;
        StartGame();
        Click(Views.MainMenu.AdBoost.Button);
        Frames(40);
        Assert.Equal("x4", Shown(Views.AdBoost.InAppText));
        Assert.Equal("30", Shown(Views.AdBoost.InAppCost));
        Click(Views.AdBoost.InAppButton);
        Assert.Equal(0, Save.HardCurrency);
        Assert.Equal(4, Save.AdBoostMultiplier);
        Assert.Equal("x4 for 5 hours", Shown(Views.AdBoost.MessageText));
        Assert.True(Save.AdBoostEndTime > DateTime.Now.AddHours(4.9));
    }

    [Fact]
    public void TheTimeWarpOfferGivesThreeMinutesOfEarningsAtTheBoostedRate()
    {
        // The boost is running, so warped time earns at the boosted rate of x2.
        Save.AdBoostEndTime = DateTime.Now.AddHours(1);
        StartWithADino(tutorialDone: true);
        // A text whose template lists no placeholder shows the value it is first given.
        Views.Timewarp.Time.Placeholders.Clear();
        Click(Views.TopBar.AdTimewarpButton);
        Assert.True(Views.AdTimewarp.Visible);

        double before = Taps;
        // The warp is 3 minutes, or 180 s, at 1 tap/s × 2, which gives 360 taps. Up to 2 more are
        // allowed for auto taps during the frame.
        Click(Views.AdTimewarp.AdButton);
        Assert.False(Views.AdTimewarp.Visible);
        Assert.True(Views.Timewarp.Visible);
        Assert.Equal("3m 0s", Shown(Views.Timewarp.Time));
        Assert.InRange(Taps - before, 360, 362);
        Assert.Equal("<sprite name=\"Taps\"> 360", Shown(Views.Timewarp.GetComponentsInChildren<TextSource>(false).Last()));
        // A boost that ended at now + 60 min now ends at about now + 57 min, so the 3 warped
        // minutes are taken off the running boost.
        Assert.InRange(Save.AdBoostEndTime, DateTime.Now.AddMinutes(56.9), DateTime.Now.AddMinutes(57));

        Restart();
        // The time of the last warp is saved so that the offer's waiting period survives a
        // restart.
        Assert.InRange(Save.LastAdTimwarp, DateTime.Now.AddMinutes(-1), DateTime.Now);
    }

    /// <summary>
    /// Worked cases: with the tutorial unfinished, the offer stays closed. Ten minutes after the
    /// last warp it is still closed, and forty minutes after it opens. A save value of default
    /// means no warp has been taken yet.
    /// </summary>
    [Theory]
    [InlineData(false, 0, false)]
    [InlineData(true, 10, false)]
    [InlineData(true, 40, true)]
    public void TheTimeWarpOfferHidesWhenNotAvailable(bool tutorialDone, int minutesSinceLast, bool open)
    {
        Save.LastAdTimwarp = minutesSinceLast == 0 ? default : DateTime.Now.AddMinutes(-minutesSinceLast);
        Save.StartTutorialComplete = tutorialDone;
        StartGame();
        // The top bar's button comes in only when the offer is there.
        Frames(2);
        Assert.Equal(open, Views.TopBar.TimelineAdTimewarpLoop.state == UnityEngine.Playables.PlayState.Playing);
        Click(Views.TopBar.AdTimewarpButton);
        Frames(1);
        // When the offer is not available, clicking the button does not open the panel either.
        Assert.Equal(open, Views.AdTimewarp.Visible);
    }
}

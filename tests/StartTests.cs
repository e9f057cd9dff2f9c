/*
 * Startup tests: a new game, loading a saved state after a restart, and the credit for time spent
 * away. Each test either starts from an empty save or fills in the save before StartGame, then
 * checks the world, the interface or the amounts.
 */
using System;
using System.Linq;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void AnEmptySaveStartsOnEarthWithASitePerWorkplaceAndNoTaps()
    {
        StartGame();

        Assert.Equal("Earth", Game.Instance.World.World.Name);
        // An empty save builds a site for each of the first seven building types, in list order,
        // and names them by type.
        var earthTypes = ResourceList<BuildingType, BuildingTypes>.List.Take(7).Select(t => t.Name);
        Assert.Equal(earthTypes, Game.Instance.World.BuildingSites.Select(s => s.BuildingType));
        Assert.NotNull(Gui.Views.TopBar);
        Assert.True(Gui.Views.TopBar.Visible);
        Assert.Equal(0, State.GetAmount(IncrementalCurrency.Taps).Amount.Value);
    }

    [Fact]
    public void ASecondStartLoadsWhatTheFirstSaved()
    {
        StartGame();
        // Two clicks are two taps, and after the restart they come back from the save.
        State.Click();
        State.Click();
        Restart();

        Assert.Equal(2, State.GetAmount(IncrementalCurrency.Taps).Amount.Value);
    }

    [Fact]
    public void TimeAwayIsCreditedAndTheOfferShowsItAndPaysItAgain()
    {
        SaveManager.Current.StartTutorialComplete = true;
        SaveManager.Current.IncrementalState = new IncrementalState();
        // Workplace1 pays 3 food every 3 seconds.
        SaveManager.Current.IncrementalState.Buildings.Add(new Building { BuildingTypeName = "Workplace1", ImprovementLevel = 1 });
        // An hour away with Workplace1 at 1 food a second earns 3600 food.
        SaveManager.Current.LastIncrementalUpdate = DateTime.Now.AddHours(-1);
        StartGame();
        Frames(1);

        var offer = Gui.Views.OfflineOffer;
        Assert.True(offer.Visible);
        Assert.Equal("1h 0m", Shown(offer.Time));
        Assert.Equal(new[] { "<sprite name=\"Food\"> 3,600" }, offer.GetComponentsInChildren<TextSource>(false).Where(t => t != offer.Time).Select(Shown));
        Click(offer.YesButton);
        // The 3600 credited when the game starts plus the 3600 paid again by the offer make 7200.
        // The extra room covers production during the frames that run.
        Assert.InRange(State.GetAmount(IncrementalCurrency.Food).Amount.Value, 7200, 7203);
        Assert.True(Gui.Views.OfflineReward.Visible);
        // Placed with no CanvasGroup, the panel takes its own.
        var reward = new UnityEngine.GameObject("Reward").AddComponent<OfflineRewardPanel>();
        reward.OkButton = new UnityEngine.GameObject("Ok").AddComponent<UnityEngine.UI.Button>();
        Frames(2);
        Assert.True(reward.CanvasGroup != null);
    }
}

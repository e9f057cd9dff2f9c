/*
 * Exercises the core loop through the running game: tapping the planet, telling taps from drags,
 * buying dinos at a rising cost, the dino list, timed workplace production with its ad boost, and
 * tapping a workplace. Tests start a fresh game, or one restarted from a save that holds
 * Workplace1 through StartWithWorkplace. They act through GUI buttons, pointer events or direct
 * state calls, then read results from both the state and the shown text. Several checks depend on
 * frame and time runs, so the amounts seen follow from the periods and durations the tests set.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using Xunit;

public class WorldTapAndDinoTests : GameTest
{
    static BigNum Amount(IncrementalCurrency currency) => State.GetAmount(currency).Amount;
    /// <summary>
    /// Screen position of the world origin, used as the start point of the simulated drag.
    /// </summary>
    static Vector2 Planet => ScreenPoint(Vector3.zero);
    static Dino[] AllDinos => ResourceList<Dino, Dinos>.List;

    /// <summary>A save holding Workplace1, started again from it.</summary>
    void StartWithWorkplace()
    {
        StartGame();
        // Unlocking the workplace's upgrade puts the workplace into the state, and Restart then
        // starts again from that save, so the workplace exists as it would after loading.
        State.Unlock(ResourceList<BuildingType, BuildingTypes>.ByName("Workplace1").IncrementalUpgrade);
        Restart();
    }

    // Job 1: tap the world.
    [Fact]
    public void TappingThePlanetAddsTapsShownInTheTopBarAndTheirRate()
    {
        StartGame();

        TapPlanet(2);

        Assert.Equal(2, Amount(IncrementalCurrency.Taps).Value);
        Assert.Equal("2", Gui.Views.TopBar.TapsText.Target.text);
        // The rate text starts empty and fills in later, so the test waits, bounded by 100, until
        // it has text before reading it as 2/s.
        RunUntil(() => Gui.Views.TopBar.TapsPerSecondText.text != string.Empty, 100);
        Assert.Equal("2/s", Gui.Views.TopBar.TapsPerSecondText.text);
    }

    [Fact]
    public void ATapIsWorthTheTapsMultiplierOfTheDinosOwned()
    {
        StartGame();
        // The Triceratops doubles the taps.
        State.Unlock(AllDinos[1].IncrementalUpgrade);
        Frames(1);

        TapPlanet(1);

        Assert.Equal(2, Amount(IncrementalCurrency.Taps).Value);
    }

    [Theory]
    [InlineData(54, 1)]
    [InlineData(55, 0)]
    public void APointerMovedMoreThanATwentiethOfTheScreenWidthIsNoTap(float moved, int taps)
    {
        StartGame();
        var input = UnityEngine.Object.FindObjectOfType<WorldInput>();
        // Moves of 54 and 55 pixels straddle the drag limit: the shorter move still counts its
        // click as a tap, and the longer one counts none. All four events share pointer id 3 so
        // that they describe one gesture.
        Vector2 start = Planet, end = Planet + new Vector2(moved, 0);

        input.OnBeginDrag(new PointerEventData(null) { pointerId = 3, position = start });
        input.OnDrag(new PointerEventData(null) { pointerId = 3, position = end, delta = end - start });
        input.OnPointerClick(new PointerEventData(null) { pointerId = 3, position = end, eligibleForClick = true });
        input.OnEndDrag(new PointerEventData(null) { pointerId = 3, position = end });
        Engine.Frame();

        Assert.Equal(taps, Amount(IncrementalCurrency.Taps).Value);
    }

    // Job 2: buy a dino.
    [Fact]
    public void BuyingTheFirstDinoPaysShowsItAndSendsItWalking()
    {
        StartGame();
        var button = Gui.Views.BuildingStats.DinoUnlockButton;
        Assert.False(button.Visible);
        // Nine taps are one short of the first dino's cost of 10. The tenth tap shows the button,
        // and the purchase spends all 10.
        TapPlanet(9);
        Assert.False(button.Visible);

        TapPlanet(1);
        Assert.True(button.Visible);
        Assert.Equal("<sprite name=\"Taps\">10", button.DinoCost.Target.text);
        Click(button.Button);

        Assert.Equal(0, Amount(IncrementalCurrency.Taps).Value);
        Assert.True(Gui.Views.DinoUnlock.Visible);
        Assert.Equal("Raptor", Gui.Views.DinoUnlock.DescriptionText.text);
        Assert.Equal(State.DinoStates[0].Multipliers[0].DisplayDescription, Gui.Views.DinoUnlock.BonusText.text);
        Assert.NotEmpty(Gui.Views.DinoUnlock.BonusText.text);
        Assert.Equal("1", Gui.Views.TopBar.DinosText.Target.text);
        var dino = Assert.Single(Game.Instance.World.Dinos);
        Assert.Equal(1, MissionsManager.Inst.SpawnedDinos);

        Click(Gui.Views.DinoUnlock.CloseButton);
        Vector3 released = dino.transform.position;
        Assert.False(Gui.Views.DinoUnlock.Visible);
        // The dino is expected to start moving within 60 * 20 steps after the popup closes. It
        // also stays on the surface, its distance from the centre equal to the world radius to one
        // decimal place.
        RunUntil(() => dino.transform.position != released, 60 * 20);
        Assert.Equal(Game.Instance.World.Radius, dino.transform.position.magnitude, 1);

        // Fifty taps set the dino's tremors animator value, and the button now quotes the second
        // dino's price of 50.
        TapPlanet(50);
        Assert.Equal(true, dino.Animator.Values["tremors"]);
        Assert.Equal("<sprite name=\"Taps\">50", button.DinoCost.Target.text);

        // The cell at a face's corner is the one its own centre finds.
        SphereGrid grid = Game.Instance.World.Grid;
        Assert.Same(grid.Cells[0], grid.GetCell(grid.GetDirection(grid.Cells[0])));
        // A dino with no outfit for the age comes all the same.
        DinoBehaviour prefab = Game.Instance.FindDinoPrefab(AllDinos[1].Name).GetComponent<DinoBehaviour>();
        prefab.Clothes = prefab.Clothes.Where(wear => wear.Age != "Paleo").ToArray();
        State.Unlock(Techs.ByName("Cloth").IncrementalUpgrade);
        Rich();
        Game.Instance.BuyDino();
        Frames(2);
        Assert.Equal(2, Game.Instance.World.Dinos.Count);
    }

    [Fact]
    public void AfterAStartTheDinoButtonShowsAtOnceWhenADinoIsAffordable()
    {
        StartGame();
        TapPlanet(10);
        // Restarting with 10 taps saved shows the dino button right away, without waiting for
        // another tap.
        Restart();
        Assert.True(Gui.Views.BuildingStats.DinoUnlockButton.Visible);
    }

    [Fact]
    public void ADinoClickWithTooFewTapsBuysNothing()
    {
        StartGame();
        TapPlanet(9);

        // Invoking onClick directly skips the button's interactable check, so the purchase itself
        // must refuse: no dino is added, the 9 taps are kept and no popup opens.
        Gui.Views.BuildingStats.DinoUnlockButton.Button.onClick.Invoke();
        Engine.Frame();

        Assert.Empty(State.DinoStates);
        Assert.Equal(9, Amount(IncrementalCurrency.Taps).Value);
        Assert.False(Gui.Views.DinoUnlock.Visible);
    }

    [Fact]
    public void PastTheCostTableTheLastDinoCostsTheLastPriceGrownPerExtraDinoAndOwningAllIsAnAchievement()
    {
        StartGame();
        foreach (Dino dino in AllDinos.Skip(1))
        {
            State.Unlock(dino.IncrementalUpgrade);
        }
        // Seven dinos owned, the table lists six prices: 25000 * 5^2.
        State.SetAmount(new IncrementalAmount(IncrementalCurrency.Taps, 625000 - 1));
        // The taps are one short of the price, so the button shows only after the next tap. Paying
        // exactly 625000 leaves zero, and owning every dino grants the achievement.
        var button = Gui.Views.BuildingStats.DinoUnlockButton;
        TapPlanet(1);
        Assert.True(button.Visible);
        Assert.Equal("<sprite name=\"Taps\">" + new BigNum(625000), button.DinoCost.Target.text);

        Click(button.Button);

        Assert.Equal(0, Amount(IncrementalCurrency.Taps).Value);
        Assert.Equal(AllDinos.Length, State.DinosTotal);
        Assert.True(SaveManager.Current.HasAchieved(Achievements.AchievementType.UnlockAllDinosaurs));
    }

    // Job 3: the dino list.
    [Fact]
    public void TheDinoButtonOpensTheListWithEachDinosCountAndBonusAfterTheStartTutorial()
    {
        StartGame();
        // The dino button stays off until the start tutorial is complete.
        Assert.False(Gui.Views.TopBar.DinoButton.Button.interactable);
        SaveManager.Current.StartTutorialComplete = true;
        State.Unlock(AllDinos[0].IncrementalUpgrade);
        Frames(1);

        Click(Gui.Views.TopBar.DinoButton.Button);
        Frames(2);

        Assert.True(Gui.Views.DinoList.Visible);
        // With one Raptor owned the next dino costs 50. The items follow the dino list order, the
        // owned dino shows x1 with its bonus, and an unowned dino hides its count.
        Assert.Equal("<sprite name=\"Taps\">50", Shown(Gui.Views.DinoList.NewDinoPrice));
        var items = Gui.Views.DinoList.GetComponentsInChildren<DinoListItem>();
        Assert.Equal(AllDinos.Select(d => d.Name), items.Select(i => i.Dino.Name));
        Assert.Equal("x1", items[0].CountText.Target.text);
        Assert.Equal(State.DinoStates[0].Multipliers[0].DisplayDescription, items[0].DescriptionText.text);
        Assert.False(items[1].CountText.gameObject.activeSelf);

        Click(Gui.Views.DinoList.CloseButton);
        Frames(30);
        Assert.False(Gui.Views.DinoList.Visible);
    }

    // Job 4: production.
    [Fact]
    public void AWorkplacePaysItsGenerationEveryPeriodIntoItsCurrencyAndItsHudShowsIt()
    {
        StartWithWorkplace();
        var hud = Gui.Views.BuildingStats.GetBuildingHud(State.Buildings[0]);

        // A run of 6.5 seconds covers two 3-second periods of Workplace1 at level 1, each paying 3
        // food, for 6 food in all.
        Engine.Run(6.5f);

        Assert.Equal(6, Amount(IncrementalCurrency.Food).Value);
        Assert.Equal("6", hud.Total.Target.text);
        Assert.Equal("+<sprite name=\"Food\">", Shown(hud.GenerationTimelineCurrency));
    }

    [Fact]
    public void TheAdBoostedPartOfProductionEarnsAdBoostMultiplierTimesMore()
    {
        StartWithWorkplace();
        Assert.Equal(2, SaveManager.Current.AdBoostMultiplier);

        // Thirteen seconds offline, of which 6.5 are ad-boosted.
        OfflineProgress progress = Game.Instance.UpdateOfflineTime(TimeSpan.FromSeconds(13), 6.5);

        // Workplace1 at level 1 pays 3 food every 3 seconds, twice that while boosted (x2): 12 + 6.
        Assert.Equal(18, progress.Diff.First(a => a.Currency == IncrementalCurrency.Food).Amount.Value);
    }

    // Job 5: tap a building.
    [Fact]
    public void TappingAWorkplacePlaysItsTapTimelineAndBringsItsPayoutForward()
    {
        StartWithWorkplace();
        var site = Game.Instance.World.BuildingSites[0];
        // The tap timeline is shortened to 1 s, and the camera is pointed at the site so the tap
        // lands on its stats pivot. Zeroing the time since the last generation shows that the 3
        // food seen after 1.6 s comes from the tap, not from a full period elapsing.
        site.TapPlayable.m_Duration = 1;
        Game.Instance.WorldCamera.LookAt(site.transform.position);
        Frames(1);
        State.Buildings[0].SecondsSinceLastGeneration = 0;

        Tap(ScreenPoint(site.BuildingBehaviour.StatsPivot.position));

        Assert.Equal(PlayState.Playing, site.TapPlayable.state);
        Assert.Equal(1, MissionsManager.Inst.GetBuildingTaps("Workplace1"));
        Assert.Equal(1, MissionsManager.Inst.GetBuildingTaps(string.Empty));
        Engine.Run(1.6f);
        Assert.Equal(3, Amount(IncrementalCurrency.Food).Value);
    }
}

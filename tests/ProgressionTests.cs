/*
 * Checks tech progression, travel between worlds, the asteroid prestige reset and saucer income.
 * Each fact writes an IncrementalState into the save before StartGame, then clicks the tech list,
 * the top bar and the prompts. Save marks the start tutorial as done, picks the world, and unlocks
 * techs in list order up to and including the named one. Give, Build and Dino then fill amounts,
 * buildings and dinos in that state. ClickTech opens the tech's age list first when the lists are
 * closed, because a tech button does nothing while its list is closed. Results are read through
 * State and the view texts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressionTests : GameTest
{
    static TopBarPanel Top => Gui.Views.TopBar;
    static BigNum Amount(IncrementalCurrency currency) => State.GetAmount(currency).Amount;
    /// <summary>
    /// For example, Price(Taps, "30") gives the sprite tag for Taps followed by 30, which is the
    /// form the price and bonus texts use.
    /// </summary>
    static string Price(IncrementalCurrency currency, string amount) => "<sprite name=\"" + currency + "\">" + amount;

    /// <summary>A saved game past the start tutorial, in the given world, with the techs up to lastTech.</summary>
    static IncrementalState Save(string lastTech = null, string world = "Earth")
    {
        SaveManager.Current.StartTutorialComplete = true;
        SaveManager.Current.CurrentWorld = world;
        // A fresh state replaces whatever the save held, so each fact starts from only what it
        // gives.
        var state = SaveManager.Current.IncrementalState = new IncrementalState();
        Tech[] techs = ResourceList<Tech, Techs>.List;
        // FindIndex + 1 counts the named tech in. A null name gives 0 techs, and so does a name
        // that is not found, because FindIndex returns -1.
        int count = lastTech == null ? 0 : System.Array.FindIndex(techs, t => t.Name == lastTech) + 1;
        foreach (Tech tech in techs.Take(count))
        {
            state.Unlock(tech.IncrementalUpgrade);
        }
        return state;
    }

    static void Give(IncrementalState state, IncrementalCurrency currency, double amount) => state.SetAmount(new IncrementalAmount(currency, amount));
    static void Build(IncrementalState state, string type, int level = 1) => state.Buildings.Add(new Building { BuildingTypeName = type, ImprovementLevel = level });
    /// <summary>
    /// Every added dino is a Raptor with no multipliers; only its world differs.
    /// </summary>
    static void Dino(IncrementalState state, string world) => state.DinoStates.Add(new DinoState { Name = "Raptor", World = world, Multipliers = new IncrementalMultiplierFrozen[0] });
    static bool Shown(UnityEngine.UI.Button button) => button.gameObject.activeSelf;
    static void TravelTo(string world) => RunUntil(() => Game.Instance.Ready && Game.Instance.World.WorldName == world);
    /// <summary>
    /// Single throws when no item, or more than one, has the name, so a misspelled tech or age
    /// fails the fact here.
    /// </summary>
    static TechListItem TechItem(string tech) => Engine.FindAll<TechListItem>(true).Single(i => i.Tech.Name == tech);
    static TechAgeItem AgeItem(string age) => Engine.FindAll<TechAgeItem>(false).Single(i => i.Age.Name == age);

    /// <summary>A saved game with the first workplace, started and played until a saucer comes.</summary>
    Ufo StartUntilASaucerComes()
    {
        Build(Save(), "Workplace1");
        StartGame();
        Ufo ufo = null;
        // The saucer is caught by the assignment inside the condition, which is checked for up to
        // 61 * 60 frames.
        RunUntil(() => (ufo = Engine.FindAll<Ufo>(false).FirstOrDefault()) != null, 61 * 60);
        return ufo;
    }

    /// <summary>Opens the ages' tech lists when they are closed, then clicks the tech.</summary>
    static void ClickTech(string tech)
    {
        // The toggle of the tech's own age is clicked, so the item's list is open before its
        // button is clicked.
        if (!Gui.Views.TechList.TechsVisible)
        {
            Click(AgeItem(TechItem(tech).Tech.Age).Toggle);
        }
        Click(TechItem(tech).Button);
    }

    [Fact]
    public void TechsArePaidAndUnlockedAndTheLastOfAnAgeOpensTheNext()
    {
        var save = Save();
        // Thirty taps match Fire's price and 60 food is what Cloth spends; both amounts are
        // asserted to reach 0 once bought.
        Give(save, IncrementalCurrency.Taps, 30);
        Give(save, IncrementalCurrency.Food, 60);
        Give(save, IncrementalCurrency.Wood, 400);
        Build(save, "Workplace1");
        Dino(save, "Earth");
        StartGame();
        Frames(2);
        var dino = Game.Instance.World.Dinos.Single().transform;
        // The first building's HUD shows its per-harvest output, which reads 3 before Cloth and 6
        // after it.
        var output = Gui.Views.BuildingStats.GetBuildingHud(State.Buildings[0]).GenerationDiscrete.Target;

        Assert.True(Gui.Views.TechList.Visible);
        Assert.Equal(ResourceList<Age, Ages>.List.Length, Engine.FindAll<TechAgeItem>(false).Count());
        // Ancient's toggle stays locked until Paleo is complete.
        Assert.False(AgeItem("Ancient").Toggle.interactable);
        // Bartering is affordable, but the age before its own is not complete.
        Assert.False(TechItem("Bartering").Button.interactable);
        // A tech is out of reach while its age's list is closed.
        Click(TechItem("Cloth").Button);
        // The click on the closed list spent nothing.
        Assert.Equal(60, Amount(IncrementalCurrency.Food).Value);
        Click(AgeItem("Paleo").Toggle);
        Assert.True(AgeItem("Paleo").List.activeSelf);
        Assert.Equal(Price(IncrementalCurrency.Taps, "30"), TechItem("Fire").PriceText.Target.text);

        Assert.Equal("3", output.text);
        Click(TechItem("Cloth").Button);
        // The one-second run lets the purchase take effect in the HUD, the tutorial flag and the
        // dino's outfit.
        Engine.Run(1);
        Assert.Equal(0, Amount(IncrementalCurrency.Food).Value);
        Assert.True(SaveManager.Current.NewTechTutorialComplete);
        Assert.False(TechItem("Cloth").Button.interactable);
        Assert.Equal("6", output.text);
        Assert.True(dino.FindRecursive("OutfitPaleo").gameObject.activeSelf);

        // With Cloth and Fire bought, Paleo is complete. Its purchase switches the housing and the
        // outfit to the next age, unlocks Ancient's toggle and earns the achievement.
        Click(TechItem("Fire").Button);
        Frames(2);
        Assert.Equal(0, Amount(IncrementalCurrency.Taps).Value);
        Assert.True(Game.Instance.World.Housing.CurrentHousing.activeSelf);
        Assert.False(Game.Instance.World.Housing.GetHousing(ResourceList<Age, Ages>.List[0]).activeSelf);
        Assert.True(dino.FindRecursive("OutfitAncient").gameObject.activeSelf);
        Assert.True(AgeItem("Ancient").Toggle.interactable);
        Assert.True(SaveManager.Current.HasAchieved(Achievements.AchievementType.UnlockAncient));
        // A second click on an open age's toggle closes its list.
        Click(AgeItem("Paleo").Toggle);
        Assert.False(AgeItem("Paleo").List.activeSelf);
        // Opened again, the lists hold the new age's techs.
        Click(AgeItem("Ancient").Toggle);
        Assert.True(TechItem("Bartering").Button.interactable);
    }

    [Fact]
    public void BarteringPutsExchangesBetweenWorkplacesAndExplainsThem()
    {
        // The techs up to Cloth are unlocked and the wood is given for the purchase; both
        // workplaces are built, so an exchange can sit between them.
        var save = Save("Cloth");
        Give(save, IncrementalCurrency.Wood, 200);
        Build(save, "Workplace1");
        Build(save, "Workplace2");
        StartGame();
        // There is no exchange HUD before Bartering, and exactly one after it.
        Assert.Empty(Engine.FindAll<BuildingHUDExchange>(false));

        ClickTech("Bartering");
        Frames(2);

        Assert.Single(Engine.FindAll<BuildingHUDExchange>(false));
        Assert.True(Gui.Views.BarteringTutorial.Visible);
        Click(Gui.Views.BarteringTutorial.OkButton);
        Assert.False(Gui.Views.BarteringTutorial.Visible);
    }

    [Fact]
    public void MoneyTurnsEveryCurrencyIntoDollarsAndFromThenOnPricesAndIncomeAreInDollars()
    {
        var save = Save("Writing");
        // Money's price takes the 12500 tools, so 10 are left to convert.
        Give(save, IncrementalCurrency.Tools, 12500 + 10);
        Give(save, IncrementalCurrency.Taps, 5);
        Give(save, IncrementalCurrency.Stone, 3);
        Give(save, IncrementalCurrency.Crystals, 1);
        Build(save, "Workplace1");
        StartGame();

        ClickTech("Money");
        Frames(2);

        // 10 tools, 5 taps, 3 stone and a crystal are worth 160 + 5 + 12 + 512 dollars.
        Assert.Equal(689, Amount(IncrementalCurrency.Dollars).Value);
        // Every currency other than dollars is left at zero, and the top bar's taps text now shows
        // the dollar total.
        Assert.All(State.Amounts.Where(a => a.Currency != IncrementalCurrency.Dollars), a => Assert.Equal(0, a.Amount.Value));
        Assert.Equal("689", Top.TapsText.Target.text);
        Assert.True(Gui.Views.MoneyTutorial.Visible);
        // The workplace's level-up cost now starts with the dollar sprite.
        Assert.StartsWith(Price(IncrementalCurrency.Dollars, ""), Gui.Views.BuildingStats.GetBuildingHud(State.Buildings[0]).LevelUpCost.Target.text);
        // The 3.5 seconds cover one harvest, so no food is stored and its value arrives as
        // dollars: 689 + 6 = 695.
        Engine.Run(3.5f);
        Assert.Equal(0, Amount(IncrementalCurrency.Food).Value);
        // Workplace1 makes 3 food every 3 seconds, doubled by Cloth.
        Assert.Equal(689 + 6, Amount(IncrementalCurrency.Dollars).Value);
    }

    [Fact]
    public void RocketsBuildTheMoonRocketAndFlyThePlayerToTheMoon()
    {
        // The techs up to Computers are unlocked, and a billion dollars cover Rockets.
        var save = Save("Computers");
        Give(save, IncrementalCurrency.Dollars, 1e9);
        StartGame();
        Assert.False(Shown(Top.MoonButton));

        // Buying Rockets unlocks the moon state, shows the moon button and opens the build
        // close-up; the two-second run lets the rocket object become active.
        ClickTech("Rockets");
        Frames(2);

        Assert.True(SaveManager.Current.HasAchieved(Achievements.AchievementType.ReachTheMoon));
        Assert.True(State.IsGenericUnlocked(IncrementalState.MOON_STATE_NAME));
        Assert.True(Shown(Top.MoonButton));
        Assert.True(Gui.Views.BuildingCreate.Visible);
        Engine.Run(2);
        Assert.True(Game.Instance.World.GetComponentInChildren<GenericStateBehaviour>().gameObject.activeInHierarchy);
        // The close-up is closed before travel starts.
        Click(Gui.Views.BuildingCreate.CloseButton);
        TravelTo("Moon");
        Assert.Equal("Moon", SaveManager.Current.CurrentWorld);
    }

    [Fact]
    public void TheTopBarTravelsBetweenWorldsWhichKeepTheirBuildingsAndDinosAcrossARestart()
    {
        var save = Save("Rockets");
        Build(save, "Workplace1");
        // The only dino belongs to the Moon, so Earth shows none; Workplace8 is the Moon building
        // that must be there after the restart.
        Build(save, "Workplace8");
        Dino(save, "Moon");
        StartGame();
        // The button of the current world is hidden, so on Earth only the moon button shows.
        Assert.False(Shown(Top.EarthButton));
        Assert.Empty(Game.Instance.World.Dinos);

        Click(Top.MoonButton);
        TravelTo("Moon");
        // Restarting while on the Moon resumes there, with its own building and dino.
        Restart();

        Assert.Equal("Moon", Game.Instance.World.WorldName);
        Assert.NotNull(Site("Workplace8").BuildingBehaviour);
        Assert.Single(Game.Instance.World.Dinos);
        Assert.True(Shown(Top.EarthButton));
        Assert.False(Shown(Top.MoonButton));
        Click(Top.EarthButton);
        TravelTo("Earth");
        Assert.NotNull(Site("Workplace1").BuildingBehaviour);
        Assert.Equal("Earth", SaveManager.Current.CurrentWorld);
    }

    [Fact]
    public void TheLastSpaceTechOpensTheMarsPortalOnTheMoonAndTheMarsButton()
    {
        // The game starts on the Moon with the techs up to SpaceStation, and the dollars pay for
        // Terraforming.
        var save = Save("SpaceStation", "Moon");
        Give(save, IncrementalCurrency.Dollars, 5e11);
        StartGame();
        Assert.False(Shown(Top.MarsButton));

        ClickTech("Terraforming");
        Frames(2);
        Assert.True(State.MarsAvailable);
        Assert.True(Gui.Views.BuildingCreate.Visible);
        Assert.Equal("Mars Portal", Gui.Views.BuildingCreate.Name.Target.text);
        Engine.Run(2);
        // The portal is searched for including inactive objects; Single requires exactly one.
        var portal = Game.Instance.World.GetComponentsInChildren<GenericStateWorldObject>(true).Single();
        Assert.True(portal.Content.GetComponentInChildren<GenericStateBehaviour>().gameObject.activeInHierarchy);

        Click(Gui.Views.BuildingCreate.CloseButton);
        TravelTo("Mars");
        // Returning from Mars to the Moon keeps the Mars button visible.
        Click(Top.MoonButton);
        TravelTo("Moon");
        Assert.True(Shown(Top.MarsButton));
    }

    [Fact]
    public void TheAsteroidResetsProgressButKeepsPrestigePointsWhichMultiplyIncome()
    {
        // The techs up to Cloth are unlocked, and a level-50000 workplace gives the income the
        // prompt is based on.
        var save = Save("Cloth");
        // An income of 100000 a second before the multiplier: log1.2(100000) / 30 = 2.1 new points.
        save.PrestigePoints = 2;
        Build(save, "Workplace1", 50000);
        Give(save, IncrementalCurrency.Food, 1000);
        Dino(save, "Earth");
        StartGame();
        Frames(2);
        Assert.True(Top.Asteroid.activeSelf);

        Click(Top.AsteroidButton);
        Assert.True(Gui.Views.AsteroidPrompt.Visible);
        // The prompt shows the points this reset would add; No dismisses it and changes nothing.
        Assert.Equal("x2.1", Gui.Views.AsteroidPrompt.PromptText.Target.text);
        Click(Gui.Views.AsteroidPrompt.NoButton);
        Assert.False(Gui.Views.AsteroidPrompt.Visible);

        Click(Top.AsteroidButton);
        Click(Gui.Views.AsteroidPrompt.YesButton);
        Frames(2);

        // The new points are added to the kept 2: 2 + 2.1 = 4.1. Rounding to two places absorbs
        // the fraction.
        Assert.Equal(4.1, System.Math.Round(State.PrestigePoints.Value, 2));
        Assert.Empty(State.Buildings);
        Assert.Empty(State.DinoStates);
        Assert.DoesNotContain(State.TechStates, t => t.Unlocked);
        // Buildings, dinos, techs and every amount are cleared, both in the state and in the
        // world.
        Assert.All(State.Amounts, a => Assert.Equal(0, a.Amount.Value));
        Assert.True(Site("Workplace1").BuildingBehaviour == null);
        Assert.Empty(Game.Instance.World.Dinos);
        Assert.False(Top.Asteroid.activeSelf);
        // With no asteroid, its button is out of reach.
        Click(Top.AsteroidButton);
        Assert.False(Gui.Views.AsteroidPrompt.Visible);
        Assert.True(SaveManager.Current.HasAchieved(Achievements.AchievementType.Prestige));
        // The top bar shows the multiplier as x4.1, and a single tap afterwards reads 4 in the
        // taps text.
        Assert.Equal("x4.1", Top.FossilFuelText.Target.text);
        TapPlanet(1);
        Assert.Equal("4", Top.TapsText.Target.text);
        // Built again, the workplace's stats pivot is the only one on its site.
        Rich();
        TapPlanet(1);
        Click(Site("Workplace1").BuildButton.BuildButton);
        Assert.Single(Site("Workplace1").GetComponentsInChildren<Transform>(true), t => t.name == "StatsPivot");
    }

    [Fact]
    public void ATappedSaucerPaysTheIncomeOfARewardTimeAndShowsTheBonus()
    {
        // Taken in order: the saucer's arrival, its two-second approach, then a wait for the next
        // food change, so that the tap lands right after a harvest.
        Ufo ufo = StartUntilASaucerComes();
        // Past its 2 s approach and right after a harvest, so the reward comes in the tap's frame alone.
        Engine.Run(2.1f);
        BigNum food = Amount(IncrementalCurrency.Food);
        RunUntil(() => Amount(IncrementalCurrency.Food) != food);
        food = Amount(IncrementalCurrency.Food);

        Tap(ScreenPoint(ufo.transform.position));

        // Workplace1 earns one food a second; the reward time is 1 to 10 minutes.
        BigNum bonus = Amount(IncrementalCurrency.Food) - food;
        // At one food a second, a reward time of 1 to 10 minutes is 60 to 600 seconds, which gives
        // 60 to 600 food.
        Assert.InRange(bonus.Value, 60, 600);
        Assert.True(Gui.Views.UfoBonus.Visible);
        Assert.Equal("+" + Price(IncrementalCurrency.Food, bonus.Value.ToString()), Gui.Views.UfoBonus.PriceText.Target.text);
        // The tap also records a TapUFO mission event.
        Assert.True(MissionsManager.Inst.HasEvent(MissionData.MissionType.TapUFO));
    }

    [Fact]
    public void AnUntouchedSaucerFliesAwayAndIsDestroyed()
    {
        Ufo ufo = StartUntilASaucerComes();

        // Unity's equality treats a destroyed object as null, so this waits up to 23 * 60 frames
        // for the saucer's removal.
        RunUntil(() => ufo == null, 23 * 60);

        Assert.False(Gui.Views.UfoBonus.Visible);
    }
}

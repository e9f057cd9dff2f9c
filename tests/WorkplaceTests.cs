/*
 * Drives the workplace features through the running game and its GUI: building an empty site,
 * improving and holding improve, levelling up to the next stage in a close-up, and bartering
 * between workplaces. Most tests seed a save with StartWith, which writes techs, workplaces and
 * currency amounts into a fresh IncrementalState before the game starts. They then read results
 * back through the small helpers for amounts, price strings, a workplace's HUD and its stage
 * flags. Assertions compare both the shown text and the underlying state, so a change in
 * formatting or in the economy breaks them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class WorkplaceTests : GameTest
{
    static readonly string[] NoTechs = { };
    static double Amount(IncrementalCurrency currency) => State.GetAmount(currency).Amount.Value;
    /// <summary>
    /// A price string is the currency's sprite tag followed by the whole number, matching how the
    /// HUD renders costs, for example taps followed by 15 for the berry field.
    /// </summary>
    static string Price(IncrementalCurrency currency, int amount) => GuiHelper.CurrencySprite(currency) + amount;
    static BuildingHUDStats Hud(string type) => Gui.Views.BuildingStats.GetBuildingHud(State.GetBuildingOfType(BuildingTypes.ByName(type)));
    /// <summary>
    /// Reports which stage models of a workplace are active, in child order under
    /// BuildingIterationsParent. The level-up tests expect exactly one true entry, moving from the
    /// first stage to the second.
    /// </summary>
    static bool[] Stages(string type)
    {
        Transform stages = Site(type).BuildingBehaviour.BuildingIterationsParent;
        return Enumerable.Range(0, stages.childCount).Select(i => stages.GetChild(i).gameObject.activeSelf).ToArray();
    }

    /// <summary>Starts from a save past the start tutorial that holds these techs, workplaces (name, level) and amounts.</summary>
    void StartWith(string[] techs, (string type, int level)[] buildings, params (IncrementalCurrency currency, int amount)[] amounts)
    {
        SaveManager.Current.StartTutorialComplete = true;
        var state = new IncrementalState();
        foreach (string tech in techs)
        {
            state.Unlock(Techs.ByName(tech).IncrementalUpgrade);
        }
        foreach (var (type, level) in buildings)
        {
            state.Buildings.Add(new Building { BuildingTypeName = type, ImprovementLevel = level });
        }
        foreach (var (currency, amount) in amounts)
        {
            state.SetAmount(new IncrementalAmount(currency, amount));
        }
        // The state replaces the save's state before StartGame so the game starts from it, and
        // half a second of running follows before the test acts.
        SaveManager.Current.IncrementalState = state;
        StartGame();
        Engine.Run(0.5f);
    }

    /// <summary>Press, keep the finger down, lift it: the pointer's release also clicks.</summary>
    static void Hold(Button button, float seconds)
    {
        // Down and up go straight to the button's handlers, and the run between them is how long
        // the button is held. The final Click stands for the click a real release would raise.
        button.OnPointerDown(new PointerEventData(null));
        Engine.Run(seconds);
        button.OnPointerUp(new PointerEventData(null));
        Click(button);
    }

    [Fact]
    public void BuildingAnEmptySitePaysAndShowsTheNewWorkplaceWithItsHud()
    {
        StartGame();
        BuildingHUDNew build = Site("Workplace1").BuildButton;
        Assert.Equal("BERRY FIELD", Shown(build.BuildTitle));
        Assert.Equal(Price(IncrementalCurrency.Taps, 15), Shown(build.BuildCost));
        // Fourteen taps leave the build one short of its cost of 15, so the button stays off. The
        // fifteenth tap makes it affordable, and building spends all 15, leaving 0.
        TapPlanet(14);
        Assert.False(build.BuildButton.interactable);
        TapPlanet(1);
        Assert.True(build.BuildButton.interactable);

        Click(build.BuildButton);

        Assert.Equal(0, Amount(IncrementalCurrency.Taps));
        Assert.False(build.gameObject.activeSelf);
        Assert.Equal("BuildingWorkplace1", Site("Workplace1").BuildingBehaviour.name);
        Assert.True(Gui.Views.BuildingCreate.Visible);
        Assert.Equal("Berry Field", Gui.Views.BuildingCreate.Name.Text);
        Assert.Equal("1", Shown(Hud("Workplace1").CurrentLevel));
        Assert.True(SaveManager.Current.HasAchieved(Achievements.AchievementType.BuildWorkplace1));
    }

    [Fact]
    public void OnlyTheWorkplacesOfTheWorldAreOffered()
    {
        SaveManager.Current.CurrentWorld = "Moon";
        StartGame();
        string[] offered = Game.Instance.World.BuildingSites.Select(s => Shown(s.BuildButton.BuildTitle)).ToArray();
        // The moon offers four sites, and the berry field is not among them, while the building
        // type at list index 7 is expected to be offered.
        Assert.Equal(4, offered.Length);
        Assert.DoesNotContain("BERRY FIELD", offered);
        Assert.Contains(BuildingTypes.List[7].DisplayName.ToUpper(), offered);
    }

    [Fact]
    public void ImprovingRaisesTheLevelAndTheHudShowsTheNewOutputAndNextPrice()
    {
        // At level 1 with 100 taps the next level costs 17, so one click leaves 83, shows an
        // output of 6 and quotes 20 for the level after.
        StartWith(NoTechs, new[] { ("Workplace1", 1) }, (IncrementalCurrency.Taps, 100));
        BuildingHUDStats hud = Hud("Workplace1");
        Assert.Equal(Price(IncrementalCurrency.Taps, 17), Shown(hud.LevelUpCost));

        Click(hud.ImproveButton);

        Assert.Equal("2", Shown(hud.CurrentLevel));
        Assert.Equal("6", Shown(hud.GenerationDiscrete));
        Assert.Equal(Price(IncrementalCurrency.Taps, 20), Shown(hud.LevelUpCost));
        Assert.Equal(83, Amount(IncrementalCurrency.Taps));
    }

    [Fact]
    public void OnceTheNextLevelCannotBePaidImproveIsOffAndAHoldChangesNothing()
    {
        // Seventeen taps pay exactly for the first improvement, leaving nothing, so the button
        // goes off. The later hold must then leave the level and the taps unchanged, while the
        // hold counter reads 1.
        StartWith(NoTechs, new[] { ("Workplace1", 1) }, (IncrementalCurrency.Taps, 17));
        BuildingHUDStats hud = Hud("Workplace1");
        Click(hud.ImproveButton);
        Assert.False(hud.ImproveButton.interactable);

        Hold(hud.ImproveButton, 1f);

        Assert.Equal("2", Shown(hud.CurrentLevel));
        Assert.Equal(0, Amount(IncrementalCurrency.Taps));
        Assert.Equal(1, MissionsManager.Inst.GetBuildingHold("Workplace1"));
    }

    [Fact]
    public void HoldingImproveRepeatsItAndTheTenthImprovementCompletesTheHoldTutorial()
    {
        StartWith(NoTechs, new[] { ("Workplace1", 1) }, (IncrementalCurrency.Taps, 5000));
        BuildingHUDStats hud = Hud("Workplace1");
        // Nine clicks take level 1 to 10, at which point the hold tutorial shows. Each level
        // gained during the hold beyond 10 is expected in the building's hold count, and the test
        // needs more than one of them.
        for (int i = 0; i < 9; i++)
        {
            Click(hud.ImproveButton);
        }
        Assert.True(hud.HoldTutorial.activeSelf);

        Hold(hud.ImproveButton, 1f);

        int repeated = State.GetBuildingOfType(BuildingTypes.ByName("Workplace1")).ImprovementLevel - 10;
        Assert.True(repeated > 1);
        Assert.Equal(repeated, MissionsManager.Inst.GetBuildingHold("Workplace1"));
        Assert.False(hud.HoldTutorial.activeSelf);
        Assert.True(SaveManager.Current.HoldTutorialComplete);
    }

    [Fact]
    public void LevelingUpShowsTheNextStageInACloseUpAndDoublesTheOutput()
    {
        StartWith(NoTechs, new[] { ("Workplace1", 10) });
        BuildingHUDStats hud = Hud("Workplace1");
        // A one-second upgrade timeline makes the timing checkable: the first stage stays active
        // at the click and the second takes over after 1 s. The timeline itself is expected to be
        // playing only after a further half second.
        Site("Workplace1").UpgradePlayable.m_Duration = 1;
        Assert.Equal("30", Shown(hud.GenerationDiscrete));
        Assert.True(hud.LevelUpButton.gameObject.activeInHierarchy);

        Click(hud.LevelUpButton);
        Assert.True(Gui.Views.BuildingLevelUp.Visible);
        // During the close-up the world camera follows the camera inside the workplace, and
        // closing the view clears that follow.
        Assert.Same(hud.BuildingBehaviour.GetComponentInChildren<Camera>(), Game.Instance.WorldCamera.CustomFollow);
        Assert.Equal(new[] { true, false, false }, Stages("Workplace1"));
        Engine.Run(1f);
        Assert.Equal(new[] { false, true, false }, Stages("Workplace1"));
        Assert.NotEqual(UnityEngine.Playables.PlayState.Playing, Site("Workplace1").UpgradePlayable.state);
        Engine.Run(0.5f);
        Assert.Equal(UnityEngine.Playables.PlayState.Playing, Site("Workplace1").UpgradePlayable.state);

        Click(Gui.Views.BuildingLevelUp.CloseButton);
        Assert.False(Gui.Views.BuildingLevelUp.Visible);
        Assert.Null(Game.Instance.WorldCamera.CustomFollow);
        // After closing, three seconds pass before the output is read: level 10's output of 30
        // doubles to 60, and the level-up button is gone.
        Engine.Run(3f);
        Assert.Equal("60", Shown(hud.GenerationDiscrete));
        Assert.False(hud.LevelUpButton.gameObject.activeInHierarchy);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ClosingTheCloseUpOrTappingItsBackgroundAppliesTheStageAtOnce(bool close)
    {
        StartWith(NoTechs, new[] { ("Workplace1", 10) });
        Click(Hud("Workplace1").LevelUpButton);

        // Either button applies the second stage at once. Only the close button also hides the
        // view, so the view stays visible when the background is tapped.
        Click(close ? Gui.Views.BuildingLevelUp.CloseButton : Gui.Views.BuildingLevelUp.BackgroundButton);

        Assert.Equal(new[] { false, true, false }, Stages("Workplace1"));
        Assert.Equal(!close, Gui.Views.BuildingLevelUp.Visible);
    }

    [Fact]
    public void BarteringTradesATenthOfTheSourceAndQuickClicksRepeatTheAmount()
    {
        // With 57 wood, a click trades a tenth rounded down, 5 wood, for 10 food, giving (52, 10).
        // A quick second click repeats the 5, giving (47, 20). After 0.3 s the amount is taken
        // again from 47, so 4 wood go for 8 food, giving (43, 28).
        StartWith(new[] { "Bartering" }, new[] { ("Workplace1", 1), ("Workplace2", 1) }, (IncrementalCurrency.Wood, 57));
        var exchange = Engine.FindAll<BuildingHUDExchange>(false).Single();

        Click(exchange.Button);
        Assert.Equal((52, 10), (Amount(IncrementalCurrency.Wood), Amount(IncrementalCurrency.Food)));
        Click(exchange.Button);
        Assert.Equal((47, 20), (Amount(IncrementalCurrency.Wood), Amount(IncrementalCurrency.Food)));
        Engine.Run(0.3f);
        Click(exchange.Button);
        Assert.Equal((43, 28), (Amount(IncrementalCurrency.Wood), Amount(IncrementalCurrency.Food)));
    }

    [Theory]
    [InlineData(new[] { "Bartering" }, 2)]
    [InlineData(new[] { "Bartering", "Money" }, 0)]
    public void EachWorkplaceAfterTheFirstTradesFromBarteringUntilMoney(string[] techs, int exchanges)
    {
        // Three workplaces with Bartering give two exchanges, one for each workplace after the
        // first, and adding Money removes them all.
        StartWith(techs, new[] { ("Workplace1", 1), ("Workplace2", 1), ("Workplace3", 1) });
        Assert.Equal(exchanges, Engine.FindAll<BuildingHUDExchange>(false).Count());
    }

    [Fact]
    public void TheLastUnitIsTradedAndThenTheExchangeIsOff()
    {
        StartWith(new[] { "Bartering" }, new[] { ("Workplace1", 1), ("Workplace2", 1) }, (IncrementalCurrency.Wood, 1));
        var exchange = Engine.FindAll<BuildingHUDExchange>(false).Single();
        TapPlanet(1);
        Assert.True(exchange.Button.interactable);

        // With one wood, that last unit is still traded, for 2 food, and with no wood left the
        // exchange button goes off.
        Click(exchange.Button);

        Assert.Equal((0, 2), (Amount(IncrementalCurrency.Wood), Amount(IncrementalCurrency.Food)));
        Assert.False(exchange.Button.interactable);
    }
}

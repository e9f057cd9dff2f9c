using System.Linq;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void AnEmptySaveStartsOnEarthWithASitePerWorkplaceAndNoTaps()
    {
        StartGame();

        Assert.Equal("Earth", Game.Instance.World.World.Name);
        var earthTypes = ResourceList<BuildingType, BuildingTypes>.List.Take(7).Select(t => t.Name);
        Assert.Equal(earthTypes, Game.Instance.World.BuildingSites.Select(s => s.BuildingType));
        Assert.NotNull(Gui.Views.TopBar);
        Assert.True(Gui.Views.TopBar.Visible);
        Assert.Equal(0, Game.Instance.Incremental.GetAmount(IncrementalCurrency.Taps).Amount.Value);
    }

    [Fact]
    public void ASecondStartLoadsWhatTheFirstSaved()
    {
        StartGame();
        Game.Instance.Incremental.Click();
        Game.Instance.Incremental.Click();
        Restart();

        Assert.Equal(2, Game.Instance.Incremental.GetAmount(IncrementalCurrency.Taps).Amount.Value);
    }
}

/*
 * Drives the running game to check missions, milestones, achievements and the rating prompt, by
 * tapping, clicking and stepping frames, then reading the save and the GUI views. The helpers
 * build the first workplace from taps, buy upgrades after crediting a large tap amount, claim the
 * current mission through its button, and sign in through the settings' hidden button. Several
 * facts seed SaveManager.Current before StartGame so that the game starts part-way through its
 * progress. Restart is then used to check what a reload keeps. Mission progress is read through
 * MissionsManager.Inst, and milestone state through the MilestoneManager found in the scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Achievements;
using UnityEngine;
using Xunit;

public class MissionAndAchievementTests : GameTest
{
    static MissionsMenuPanel Missions => Gui.Views.MissionsMenu;
    /// <summary>
    /// The scene is searched on every access, so after a Restart this returns the manager of the
    /// new run.
    /// </summary>
    static MilestoneManager Milestones => UnityEngine.Object.FindObjectOfType<MilestoneManager>();
    static IncrementalUpgrade Workplace1 => ResourceList<BuildingType, BuildingTypes>.ByName("Workplace1").IncrementalUpgrade;

    /// <summary>Taps for its price, builds it at its site and closes the close-up.</summary>
    static BuildingBehaviour BuildFirstWorkplace()
    {
        // Fifteen planet taps pay the build price; the first site of the world is the one built
        // on.
        TapPlanet(15);
        var site = Game.Instance.World.BuildingSites[0];
        Click(site.BuildButton.BuildButton);
        // The 60-frame waits let the build and the close-up's closing play out before the next
        // click or read.
        Frames(60);
        Click(Gui.Views.BuildingCreate.CloseButton);
        Frames(60);
        return site.BuildingBehaviour;
    }

    static void ClaimMission()
    {
        // Fails the fact if no reward is pending, instead of clicking a hidden button with no
        // effect.
        Assert.True(Missions.claimRewardButton.gameObject.activeInHierarchy);
        Click(Missions.claimRewardButton);
        Frames(30);
    }

    static void Buy(IncrementalUpgrade upgrade, int times)
    {
        // A billion taps are credited first so that every purchase in the loop can be paid; the
        // two frames after it let the game react before the caller asserts.
        State.IncrementAmount(new IncrementalAmount(IncrementalCurrency.Taps, 1e9));
        for (int i = 0; i < times; i++)
        {
            State.Buy(upgrade);
        }
        Frames(2);
    }

    static void SignIn()
    {
        // Opening the settings comes first because the hidden button lives in that panel; the
        // facts below check LoggedIn and the reports that follow.
        Click(Gui.Views.MainMenu.Settings.Button);
        Click(Gui.Views.Settings.HiddenButton);
    }

    [Fact]
    public void TappingAWorkplaceCompletesTheFirstMissionWhoseClaimPaysDiamondsAndTheNextShowsAfterARestart()
    {
        StartGame();
        Frames(2);
        Assert.True(Missions.Visible);
        Assert.Equal("Tap any workplace 10 times", Missions.missionContent.Target.text);
        // The claim button is in the reward view, which shows only once a mission is done.
        Click(Missions.claimRewardButton);
        // The early click leaves the diamonds at zero.
        Assert.Equal(0, SaveManager.Current.HardCurrency);

        var building = BuildFirstWorkplace();
        // The tap point is two units along the building's own up axis from its position, converted
        // to screen coordinates.
        Vector2 point = ScreenPoint(building.transform.position + building.transform.up * 2);
        // Nine taps leave the ten-tap mission one short, so its reward view must still be hidden;
        // the tenth tap completes it.
        for (int i = 0; i < 9; i++)
        {
            Tap(point);
        }
        Assert.False(Missions.rewardContainer.activeSelf);
        Tap(point);
        Frames(2);
        Assert.True(Missions.rewardContainer.activeSelf);
        Assert.False(Missions.missionContainer.activeSelf);
        Assert.Equal("5 diamonds", Missions.rewardContent.Target.text);

        // The claim pays 5 diamonds, shows the gift popup with "+5" and hides the panel for the
        // rest of this run.
        ClaimMission();
        Assert.Equal(5, SaveManager.Current.HardCurrency);
        Assert.True(Gui.Views.HardCurrencyGifted.Visible);
        Assert.Equal("+5", Gui.Views.HardCurrencyGifted.MessageText.Target.text);
        Assert.False(Missions.Visible);

        // The next start shows the second mission, and the diamonds have been kept.
        Restart();
        Frames(2);
        Assert.True(Missions.Visible);
        Assert.True(Missions.missionContainer.activeSelf);
        Assert.Equal("Upgrade Berry Field 5 times", Missions.missionContent.Target.text);
        Assert.Equal(5, SaveManager.Current.HardCurrency);
    }

    [Fact]
    public void ARelativeMissionCountsOnlyWhatHappensAfterItIsGiven()
    {
        StartGame();
        BuildFirstWorkplace();
        Buy(Workplace1, 5);
        for (int i = 0; i < 10; i++)
        {
            // The ten taps are registered directly, which completes the first mission without
            // tapping the screen.
            MissionsManager.Inst.RegisterBuildingTap("Workplace1");
        }
        Frames(2);
        ClaimMission();

        // Six levels of Workplace1 were bought during the first mission; "upgrade it 5 times" starts at zero.
        Assert.Equal(1, SaveManager.Current.MissionData.currentMission);
        // Counting from when the mission was given, one purchase is not enough; four more make 1 +
        // 4 = 5 and set PendingReward.
        Buy(Workplace1, 1);
        Assert.False(MissionsManager.Inst.PendingReward);
        Buy(Workplace1, 4);
        Assert.True(MissionsManager.Inst.PendingReward);
    }

    [Fact]
    public void ATimeRewardIsCreditedAndShownAndAnAbsoluteMissionReadsTheGameTotals()
    {
        // Seeding index 1 before the start begins the game on the upgrade mission.
        SaveManager.Current.MissionData.currentMission = 1;
        StartGame();
        Buy(ResourceList<Dino, Dinos>.List[0].IncrementalUpgrade, 1);
        BuildFirstWorkplace();
        // The build and these four purchases complete the five upgrades, so the reward view shows
        // the time warp.
        Buy(Workplace1, 4);
        Assert.Equal("30m 0s time warp", Missions.rewardContent.Target.text);
        // The taps are recorded before the claim, so the warp's credited income shows up as a
        // rise.
        BigNum taps = State.GetAmount(IncrementalCurrency.Taps).Amount;

        ClaimMission();
        Assert.True(Gui.Views.Timewarp.Visible);
        Assert.Equal("30m 0s", Gui.Views.Timewarp.Time.Target.text);
        Assert.True(State.GetAmount(IncrementalCurrency.Taps).Amount > taps);

        // "Own 2 dinos": the one bought before it was given counts.
        Buy(ResourceList<Dino, Dinos>.List[1].IncrementalUpgrade, 1);
        Assert.Equal(1, MissionsManager.Inst.SpawnedDinos);
        Assert.True(MissionsManager.Inst.PendingReward);

        // A reward in coins is paid in taps.
        Restart();
        // After the restart, the current mission's reward is overwritten in memory to a million
        // coins. The check uses >= because income keeps arriving during the claim's frames.
        Mission own = MissionsManager.Inst.missions.list[SaveManager.Current.MissionData.currentMission];
        (own.rewardType, own.rewardAmount) = (Mission.RewardType.SoftCurrency, 1000000);
        taps = State.GetAmount(IncrementalCurrency.Taps).Amount;
        ClaimMission();
        Assert.True(State.GetAmount(IncrementalCurrency.Taps).Amount >= taps + 1000000);
    }

    [Fact]
    public void EveryMissionOfTheListCanBeCheckedBeforeAnyWorkplaceIsBuilt()
    {
        StartGame();
        // Each index is made current in turn and checked through a BuildingTap event plus one
        // frame; the fact passes if none of these checks throws while no workplace exists.
        for (int i = 0; i < MissionsManager.Inst.missions.list.Length; i++)
        {
            SaveManager.Current.MissionData.currentMission = i;
            MissionsManager.Inst.MissionEvent(MissionData.MissionType.BuildingTap);
            Engine.Frame();
        }
    }

    [Fact]
    public void AfterTheLastMissionIsClaimedThePanelHidesAndStaysHidden()
    {
        // Index 9 with a pending reward starts the game on the last mission's reward view.
        SaveManager.Current.MissionData.currentMission = 9;
        SaveManager.Current.MissionData.pendingReward = true;
        StartGame();
        Frames(2);
        Assert.Equal("25 diamonds", Missions.rewardContent.Target.text);

        ClaimMission();
        Assert.Equal(25, SaveManager.Current.HardCurrency);
        Assert.False(Missions.Visible);
        // Building a workplace after the last claim must not bring the panel back, either now or
        // after the restart.
        BuildFirstWorkplace();

        Restart();
        Frames(2);
        Assert.False(Missions.Visible);
        Assert.False(MissionsManager.Inst.HasMissions());
    }

    [Fact]
    public void TappingTheWorldFillsTheTapMilestoneWhichClaimsOnlyWhenCompleteAndIsSaved()
    {
        StartGame();
        // Forty-eight taps leave the tap milestone incomplete, so the claim does nothing and the
        // level stays at 1.
        TapPlanet(48);
        Assert.False(Milestones.CurrentMilestone.Complete);
        Milestones.ClaimMilestone();
        Assert.Equal(1, SaveManager.Current.MilestoneLevel);

        // The forty-ninth tap brings progress to exactly 1, and the claim moves the level to 2, a
        // dino-capacity milestone.
        TapPlanet(1);
        Assert.Equal(1f, Milestones.CurrentMilestone.Progress);
        Milestones.ClaimMilestone();
        Assert.Equal(2, SaveManager.Current.MilestoneLevel);
        Assert.Equal(MilestoneType.DinoCapacity, Milestones.CurrentMilestone.Type);
        TapPlanet(2);

        Restart();
        Assert.Equal(2, SaveManager.Current.MilestoneLevel);
        // The two taps made after the claim did not count toward the dino-capacity milestone, so
        // its saved count is 0.
        Assert.Equal(0f, SaveManager.Current.CurrentMilestoneCount);
        // Progress reported for the next kind fills it.
        Milestones.ReportProgress(MilestoneType.DinoCapacity, 10);
        Assert.True(Milestones.CurrentMilestone.Complete);
    }

    [Fact]
    public void PastTheLastMilestoneTapsAndClaimsChangeNothing()
    {
        // Level 5 with a count of 7 seeds a save that is past the last milestone; CurrentMilestone
        // is null there, and neither taps nor claims alter either value.
        SaveManager.Current.MilestoneLevel = 5;
        SaveManager.Current.CurrentMilestoneCount = 7;
        StartGame();
        TapPlanet(2);
        Milestones.ClaimMilestone();

        Assert.Null(Milestones.CurrentMilestone);
        Assert.Equal(5, SaveManager.Current.MilestoneLevel);
        Assert.Equal(7f, SaveManager.Current.CurrentMilestoneCount);
    }

    [Fact]
    public void BuildingAWorkplaceEarnsItsAchievementWhichSigningInLaterReports()
    {
        StartGame();
        BuildFirstWorkplace();
        // The achievement is recorded in the save while signed out, but nothing is reported.
        Assert.True(SaveManager.Current.HasAchieved(AchievementType.BuildWorkplace1));
        Assert.Empty(Social.Reports);

        Restart();
        // The restart keeps the achievement, and signing in then reports it once, with a value of
        // 100.
        Assert.Equal(1, AchievementManager.Instance.AchievedCount);
        SignIn();
        Assert.True(GooglePlayManager.Instance.LoggedIn);
        Assert.Equal(new[] { new KeyValuePair<string, double>("ACHIEVEMENT_ID_BUILD_WORKPLACE_1", 100) }, Social.Reports);
    }

    [Fact]
    public void OwningEveryDinoEarnsItsAchievementOnceWhenSignedIn()
    {
        StartGame();
        SignIn();
        Dino[] dinos = ResourceList<Dino, Dinos>.List;
        // One of each dino except the last is bought, so the all-dinosaurs achievement is not
        // earned yet.
        for (int i = 0; i < dinos.Length - 1; i++)
        {
            Buy(dinos[i].IncrementalUpgrade, 1);
        }
        Assert.False(SaveManager.Current.HasAchieved(AchievementType.UnlockAllDinosaurs));

        State.IncrementAmount(new IncrementalAmount(IncrementalCurrency.Taps, 1e12));
        // LastDinoIndex is set to the second-to-last index before the two BuyDino calls. The
        // Length - 1 earlier purchases plus these two give Length + 1 dino states, so the last
        // kind is owned.
        SaveManager.Current.LastDinoIndex = dinos.Length - 2;
        Game.Instance.BuyDino();
        Game.Instance.BuyDino();
        Frames(2);
        Assert.Equal(dinos.Length + 1, State.DinoStates.Count);

        Assert.True(SaveManager.Current.HasAchieved(AchievementType.UnlockAllDinosaurs));
        // Signing in before the purchases means the achievement is reported at once, and only one
        // report is made.
        Assert.Equal(new[] { "ACHIEVEMENT_ID_UNLOCK_ALL_DINOSAURS" }, Social.Reports.Select(r => r.Key));
    }

    [Theory]
    [InlineData(false, -1, true)]
    [InlineData(true, -1, false)]
    [InlineData(false, 60, false)]
    public void ClosingTheDinoUnlockPanelAsksForARatingOnlyWhenItShould(bool disabled, int minutesToAsk, bool asked)
    {
        SaveManager.Current.RateUsDisabled = disabled;
        SaveManager.Current.NextRateUsTime = DateTime.Now.AddMinutes(minutesToAsk);
        StartGame();
        // Ten planet taps come before the click on the building stats' dino unlock button, which
        // opens the unlock panel.
        TapPlanet(10);
        Click(Gui.Views.BuildingStats.DinoUnlockButton.Button);
        Assert.True(Gui.Views.DinoUnlock.Visible);

        Click(Gui.Views.DinoUnlock.CloseButton);
        // The 30 frames let the panel close and give any rating prompt time to show.
        Frames(30);
        Assert.False(Gui.Views.DinoUnlock.Visible);
        Assert.Equal(asked, Gui.Views.RateUs.Visible);
    }
}

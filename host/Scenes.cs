// Host: the blank placeholder scenes. Unity's scenes are not here; each builder puts the game's
// components on empty GameObjects with the few values a scene holds (a site's building type, a
// world's name, the baked grid, text templates, the start tutorial's steps, a few timings), and
// Placeholder fills every other serialized field.
using System;
using System.Collections.Generic;
using System.Reflection;
using Achievements;
using Pomelo.Notifications;
using Pomelo.SceneLoader;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public const string First = "Main";

    // Views that are open when the game starts; every other panel starts hidden.
    static readonly string[] OpenViews = { "MainMenu", "TopBar", "TechList", "BuildingStats", "MissionsMenu" };

    public static void Register()
    {
        SceneManager.RegisterBuilder(First, scene => BuildMain());
        foreach (World world in ResourceList<World, Worlds>.List)
        {
            string name = world.Name;
            SceneManager.RegisterBuilder(name, scene => BuildWorld(name));
        }
        foreach (BuildingType type in ResourceList<BuildingType, BuildingTypes>.List)
        {
            SceneManager.RegisterBuilder(type.SceneName, scene => BuildBuilding(type.SceneName));
        }
        foreach (Dino dino in ResourceList<Dino, Dinos>.List)
        {
            SceneManager.RegisterBuilder(dino.SceneName, scene => BuildDino(dino.SceneName));
        }
        foreach (GenericResource resource in ResourceList<GenericResource, GenericResources>.List)
        {
            SceneManager.RegisterBuilder(resource.SceneName, scene => BuildGeneric(resource.SceneName));
        }
    }

    static void BuildMain()
    {
        var game = Placeholder.Object("Game", null, typeof(Game), typeof(SceneLoader), typeof(MissionsManager),
            typeof(MilestoneManager), typeof(AdManager), typeof(AchievementManager), typeof(Purchaser),
            typeof(NotificationsManager), typeof(Music), typeof(Ufos));
        game.GetComponent<MissionsManager>().missions = Resources.Load<MissionList>("MissionList");
        var music = game.GetComponent<Music>();
        music.BaseMusicByAge = PerAge(game.transform, "Music", go =>
        {
            var source = Placeholder.Add<AudioSource>(go);
            source.clip = new AudioClip();
            return source;
        });

        var gui = Placeholder.Object("Gui", null, typeof(Gui), typeof(Canvas), typeof(GraphicRaycaster), typeof(GuiViews));
        gui.layer = LayerMask.NameToLayer("UI");
        ((RectTransform)gui.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        Placeholder.Object("EventSystem", gui.transform, typeof(EventSystem));
        Stretch(Placeholder.Object("WorldInput", gui.transform, typeof(WorldInput)));
        Placeholder.Object("Loading", gui.transform, typeof(Loading));
        // The debug panel stays closed; it paints the buttons' hit boxes when asked.
        Placeholder.Object("Debug", gui.transform, typeof(DebugPanel)).SetActive(false);
        // GuiViews holds the exit confirmation as a plain Panel; the scene's is a ConfirmExitPanel.
        gui.GetComponent<GuiViews>().ConfirmExit = Placeholder.Object("ConfirmExit", gui.transform, typeof(ConfirmExitPanel)).GetComponent<ConfirmExitPanel>();

        Placeholder.Fill(game);
        Placeholder.Fill(gui);

        var views = gui.GetComponent<GuiViews>();
        foreach (var field in typeof(GuiViews).GetFields())
        {
            if (field.GetValue(views) is Panel panel)
            {
                panel.gameObject.SetActive(Array.IndexOf(OpenViews, field.Name) >= 0);
            }
        }
        var tutorial = views.StartTutorial.tutorial;
        typeof(StepsTutorial).GetField("m_Steps", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(tutorial, StartTutorialSteps(views.StartTutorial));
        // Every button of the interface clicks when pressed.
        var click = (AudioEvent)ScriptableObject.CreateInstance(typeof(AudioEvent));
        click.Clips = new[] { new AudioClip() };
        foreach (var button in gui.GetComponentsInChildren<Button>(true))
        {
            Placeholder.Add<ButtonAudio>(button.gameObject).AudioEvent = click;
        }

        var ufo = game.GetComponent<Ufos>().Template;
        ufo.gameObject.layer = LayerMask.NameToLayer("Ovni");
        Placeholder.Add<SphereCollider>(ufo.gameObject).radius = 2f;

        // The texts of the shop and ad panels as the scene writes them.
        Text(views.Shop.HardCurrencyText, "{Amount}");
        Text(views.Shop.Multiplier, "x{Multiplier}");
        Text(views.HardCurrencyPurchased.MessageText, "+{Amount}");
        Text(views.HardCurrencyGifted.MessageText, "+{Amount}");
        Text(views.AdBoost.MessageText, "x{Boost} for {Hours} hours");
        Text(views.AdBoost.VideosLeftText, "{N} videos left today");
        Text(views.MainMenu.AdBoostTimer, "{Time}");
        Text(views.Timewarp.Time, "{Time}");
        Text(views.Timewarp.Amount, "{Currency} {Amount}");

        // The top bar's counters, the dino button's price, a dino's count in the list and a HUD's total.
        Text(views.TopBar.TapsText, "{Amount}");
        Text(views.TopBar.DinosText, "{Amount}");
        Text(views.BuildingStats.DinoUnlockButton.DinoCost, "{Currency}{Amount}");
        Text(views.DinoList.Template.CountText, "x{Count}");
        Text(views.BuildingStats.StatsTemplate.Total, "{Total}");
        // The dino list scrolls a horizontal row.
        Placeholder.Add<HorizontalLayoutGroup>(views.DinoList.Scroll.content.gameObject);

        // A workplace's HUD: its level, output and next price; its improve button repeats while held.
        BuildingHUDStats stats = views.BuildingStats.StatsTemplate;
        Text(stats.CurrentLevel, "{Level}");
        Text(stats.LevelUpCost, "{Currency}{Amount}");
        Text(stats.GenerationContinuous, "{Amount}/s");
        Text(stats.GenerationDiscrete, "{Amount}");
        var improve = stats.ImproveButton.gameObject;
        stats.ImproveButton = Placeholder.Object("ImproveButton", improve.transform.parent, typeof(RepeatButton), typeof(Image)).GetComponent<RepeatButton>();
        UnityEngine.Object.DestroyImmediate(improve);
        Placeholder.Fill(stats.ImproveButton.gameObject);
        // The close-up swaps the model after a second and plays the site's timeline half a second later.
        views.BuildingLevelUp.TimeToChangeBuilding = views.BuildingCreate.TimeToChangeBuilding = 1f;
        views.BuildingLevelUp.TimeToSiteUpgrade = views.BuildingCreate.TimeToSiteUpgrade = 1.5f;

        // The mission panel's texts hold the amount and building placeholders of the mission terms.
        Text(views.MissionsMenu.missionContent, "{a} {b}");
        Text(views.MissionsMenu.rewardContent, "{a}");

        // A tech's price, the multiplier the asteroid prompt offers, the prestige multiplier and the UFO's bonus.
        Text(views.TechList.AgeTemplate.ItemTemplate.PriceText, "{Currency}{Amount}");
        Text(views.AsteroidPrompt.PromptText, "x{Percent}");
        Text(views.UfoBonus.PriceText, "+{Currency}{Amount}");
        Text(views.TopBar.FossilFuelText, "x{Amount}");
        // The bonus shows for the length of its timeline.
        Placeholder.Object("Bonus", views.UfoBonus.transform, typeof(UnityEngine.Playables.PlayableDirector))
            .GetComponent<UnityEngine.Playables.PlayableDirector>().m_Duration = 2;

        // The texts of the offline offer, the dino list's price, a HUD's payout, the shop, the store,
        // the ad boost's in-app offer and the start tutorial's first hint.
        Text(views.OfflineOffer.Time, "{Time}");
        Text(views.OfflineOffer.Amount, "{Currency} {Amount}");
        Text(views.DinoList.NewDinoPrice, "{Currency}{Amount}");
        Text(stats.GenerationTimelineCurrency, "+{Currency}");
        Text(views.Shop.ItemTemplate.Cost, "{Amount}");
        Text(views.Shop.StarterPackDescription, "{Diamonds} diamonds, {TimeWarp}, {Multiplier}");
        Text(views.HardCurrencyStore.ItemTemplate.Reward, "{Amount}");
        Text(views.HardCurrencyStore.TotalText, "{Amount}");
        Text(views.AdBoost.TimerText, "{Time}");
        Text(views.AdBoost.InAppText, "x{Boost}");
        Text(views.AdBoost.InAppCost, "{Cost}");
        Text(views.StartTutorial.TapTheWorldText, "Tap the world!");

        // What the code shows or hides with a container sits inside it.
        Inside(views.Shop.GiftSection, views.Shop.OpenGiftButton);
        Inside(views.MissionsMenu.missionContainer, views.MissionsMenu.missionContent);
        Inside(views.MissionsMenu.rewardContainer, views.MissionsMenu.rewardContent, views.MissionsMenu.claimRewardButton);
        Inside(views.TopBar.Asteroid, views.TopBar.AsteroidButton);
        Inside(views.Settings.GooglePlayContainer, views.Settings.GooglePlay);
        Inside(views.Settings.RestorePurchasesContainer, views.Settings.RestorePurchases);
        Inside(views.StartTutorial.TapTheWorld, views.StartTutorial.TapTheWorldText);
        Inside(views.DinoCamera.TutorialParent, views.DinoCamera.TutorialText);
        Inside(views.TechList.AgeTemplate.List, views.TechList.AgeTemplate.ItemTemplate);
        foreach (BuildingHUDBase hud in new BuildingHUDBase[] { views.BuildingStats.DinoUnlockButton, stats, views.BuildingStats.ExchangeTemplate, views.StartTutorial.BuyFarm })
        {
            HudContent(hud);
            // It fades out as its point goes round the back of the planet (the planet's radius).
            hud.ZOffset = 30;
        }
        // The dino button shows only once a dino can be bought.
        views.BuildingStats.DinoUnlockButton.gameObject.SetActive(false);
    }

    /// <summary>Puts the contents inside the container, as the scene holds them.</summary>
    static void Inside(GameObject container, params Component[] contents)
    {
        foreach (var content in contents)
        {
            content.transform.SetParent(container.transform, false);
        }
    }

    /// <summary>
    /// A HUD's pivot holds its content, which holds all that the HUD shows, so that it hides behind
    /// the planet; its timelines stay on the HUD.
    /// </summary>
    static void HudContent(BuildingHUDBase hud)
    {
        var shown = new List<Transform>();
        for (int i = 0; i < hud.transform.childCount; i++)
        {
            Transform child = hud.transform.GetChild(i);
            if (child != hud.Pivot && child != hud.Content.transform && child.GetComponent<UnityEngine.Playables.PlayableDirector>() == null)
            {
                shown.Add(child);
            }
        }
        hud.Content.transform.SetParent(hud.Pivot, false);
        foreach (Transform child in shown)
        {
            child.SetParent(hud.Content.transform, false);
        }
    }

    /// <summary>A text as the scene writes it: its template and a placeholder for each {Key} in it.</summary>
    static void Text(TextSource text, string template)
    {
        text.Text = template;
        foreach (System.Text.RegularExpressions.Match key in System.Text.RegularExpressions.Regex.Matches(template, "{(\\w+)}"))
        {
            text.Placeholders.Add(new TextSource.Placeholder { Key = key.Groups[1].Value });
        }
    }

    /// <summary>
    /// The start tutorial as the scene holds it: the hint to tap the world, then the first dino, the
    /// first workplace and its first improvements. The game saves at each action that follows a
    /// wait and resumes there, so such an action shows again all its hint needs.
    /// </summary>
    static TutorialStep[] StartTutorialSteps(StartTutorialPanel panel)
    {
        // The hints start hidden; the steps show them.
        panel.TapTheWorld.SetActive(false);
        panel.BuyFarm.gameObject.SetActive(false);
        var actions = Placeholder.Add<UITutorialActions>(panel.tutorial.gameObject);
        return new[]
        {
            Action(() => panel.TapTheWorld.SetActive(true)),
            Step(TutorialStep.StepType.WaitTaps, amount: 1),
            Action(() => panel.TapTheWorld.SetActive(true), () => panel.TapTheWorldText.SetLocalizedKey("TapTheWorldAgain")),
            Step(TutorialStep.StepType.WaitTaps, amount: 1),
            Action(() => panel.TapTheWorld.SetActive(true), () => panel.TapTheWorldText.SetLocalizedKey("TapTheWorldAgainAndAgain")),
            Step(TutorialStep.StepType.WaitForDinoCost),
            Action(() => panel.TapTheWorld.SetActive(false)),
            Step(TutorialStep.StepType.WaitForTotalDinos, amount: 1),
            Action(actions.PlayDinoTutorial),
            Step(TutorialStep.StepType.WaitForPanelVisible, panel: TutorialStep.PanelEnum.DinoUnlock),
            Step(TutorialStep.StepType.WaitForBuildingCost, building: "Workplace1"),
            Action(() => panel.BuyFarm.gameObject.SetActive(true)),
            Step(TutorialStep.StepType.WaitForBuilding, building: "Workplace1"),
            Action(() => panel.BuyFarm.gameObject.SetActive(false), () => actions.LookAtBuilding("Workplace1")),
            Step(TutorialStep.StepType.WaitForPanelVisible, panel: TutorialStep.PanelEnum.BuildingCreate),
            // The tap hint comes once improving to level 3 is affordable. A restart resumes at it,
            // but the HUDs a start makes hide their hints as they start, so it does not show again.
            Step(TutorialStep.StepType.WaitForImprovementCost, amount: 3, building: "Workplace1"),
            Action(() => actions.SetFarmTapTutorialActive(true)),
            Step(TutorialStep.StepType.WaitForImprovementLevel, amount: 3, building: "Workplace1"),
            Action(() => actions.SetFarmTapTutorialActive(false)),
        };
    }

    /// <summary>An action step: the calls its UnityEvent holds.</summary>
    static TutorialStep Action(params UnityEngine.Events.UnityAction[] calls)
    {
        var step = Step(TutorialStep.StepType.CustomAction);
        step.customAction = new UnityEngine.Events.UnityEvent();
        foreach (var call in calls)
        {
            step.customAction.AddListener(call);
        }
        return step;
    }

    static TutorialStep Step(TutorialStep.StepType type, int amount = 0, string building = "", TutorialStep.PanelEnum panel = default)
    {
        return new TutorialStep { stepType = type, amount = amount, buildingName = building, panel = panel, name = type.ToString() };
    }

    static void BuildWorld(string name)
    {
        var root = Placeholder.Object(name, null, typeof(WorldBehaviour));
        var world = root.GetComponent<WorldBehaviour>();
        world.WorldName = name;

        var ground = Placeholder.Object("Planet", root.transform, typeof(SphereCollider));
        ground.layer = LayerMask.NameToLayer("World");
        ground.GetComponent<SphereCollider>().radius = world.Radius;

        var grid = Placeholder.Object("Grid", root.transform, typeof(SphereGrid)).GetComponent<SphereGrid>();
        grid.Radius = world.Radius;
        grid.Cells = BakeGrid(grid.Size);
        world.Grid = grid;

        var housing = Placeholder.Object("Housing", root.transform, typeof(Housing)).GetComponent<Housing>();
        housing.transform.localPosition = Vector3.up * world.Radius;
        housing.AgeHousing = PerAge(housing.transform, "Housing", go =>
        {
            var dinoReference = Placeholder.Object("MP_Dino", go.transform);
            Placeholder.Object("Camera", dinoReference.transform, typeof(Camera)).SetActive(false);
        });
        world.Housing = housing;

        // The sites of the workplaces of this world: list positions 0-6 are Earth's, 7-10 the
        // Moon's and the rest Mars' (NotificationsByTimeSlots orders them so).
        BuildingType[] types = ResourceList<BuildingType, BuildingTypes>.List;
        var sites = new List<BuildingType>();
        for (int i = 0; i < types.Length; i++)
        {
            string typeWorld = i < 7 ? "Earth" : i < 11 ? "Moon" : "Mars";
            if (typeWorld == name)
            {
                sites.Add(types[i]);
            }
        }
        for (int i = 0; i < sites.Count; i++)
        {
            var site = Placeholder.Object("Site" + (i + 1), root.transform, typeof(BuildingSite));
            site.GetComponent<BuildingSite>().BuildingType = sites[i].Name;
            Vector3 direction = Quaternion.AngleAxis(360f * i / sites.Count, Vector3.up) * Quaternion.AngleAxis(60, Vector3.right) * Vector3.up;
            site.transform.localPosition = direction * world.Radius;
            site.transform.localRotation = Quaternion.FromToRotation(Vector3.up, direction);
        }
        world.BuildingSites = root.GetComponentsInChildren<BuildingSite>(true);

        // The generic resource that leads on from this world stands in it.
        string generic = name == "Earth" ? IncrementalState.MOON_STATE_NAME : name == "Moon" ? IncrementalState.MARS_STATE_NAME : null;
        if (generic != null)
        {
            var place = Placeholder.Object(generic, root.transform, typeof(GenericStateWorldObject));
            place.GetComponent<GenericStateWorldObject>().ResourceName = generic;
            place.transform.localPosition = Vector3.down * world.Radius;
        }

        Placeholder.Fill(root);
        // An empty site's build button shows the workplace's name and price.
        foreach (BuildingSite site in world.BuildingSites)
        {
            Text(site.BuildButton.BuildTitle, "{Title}");
            Text(site.BuildButton.BuildCost, "{Currency}{Amount}");
        }
    }

    static void BuildBuilding(string sceneName)
    {
        var root = Placeholder.Object(sceneName, null, typeof(BuildingBehaviour));
        root.layer = LayerMask.NameToLayer("Building");
        var building = root.GetComponent<BuildingBehaviour>();
        building.BuildingIterationsParent = Placeholder.Object("Stages", root.transform).transform;
        for (int i = 0; i < 3; i++)
        {
            Placeholder.Object("Stage" + (i + 1), building.BuildingIterationsParent, typeof(BoxCollider))
                .GetComponent<BoxCollider>().size = new Vector3(4, 4, 4);
        }
        Placeholder.Object("Camera", root.transform, typeof(Camera));
        Placeholder.Fill(root);
    }

    static void BuildDino(string sceneName)
    {
        var root = Placeholder.Object(sceneName, null, typeof(DinoBehaviour), typeof(Animator), typeof(SphereCollider));
        root.layer = LayerMask.NameToLayer("Dino");
        var dino = root.GetComponent<DinoBehaviour>();
        dino.Animator = root.GetComponent<Animator>();
        // The outfit of each age: a dressed model with its own Animator, hidden until worn.
        Age[] ages = ResourceList<Age, Ages>.List;
        dino.Clothes = new DinoWear[ages.Length];
        for (int i = 0; i < ages.Length; i++)
        {
            var outfit = Placeholder.Object("Outfit" + ages[i].Name, root.transform, typeof(Animator));
            outfit.SetActive(false);
            dino.Clothes[i] = new DinoWear { Age = ages[i].Name, World = "", Options = new[] { outfit } };
        }
        Placeholder.Fill(root);
    }

    static void BuildGeneric(string sceneName)
    {
        var root = Placeholder.Object(sceneName, null, typeof(GenericStateBehaviour));
        Placeholder.Object("Camera", root.transform, typeof(Camera));
        Placeholder.Fill(root);
    }

    /// <summary>One child per age, each made by make, as the scene holds them.</summary>
    static T[] PerAge<T>(Transform parent, string name, Func<GameObject, T> make)
    {
        Age[] ages = ResourceList<Age, Ages>.List;
        var result = new T[ages.Length];
        for (int i = 0; i < ages.Length; i++)
        {
            result[i] = make(Placeholder.Object(name + ages[i].Name, parent));
        }
        return result;
    }

    static GameObject[] PerAge(Transform parent, string name, Action<GameObject> make)
    {
        return PerAge(parent, name, go =>
        {
            make(go);
            return go;
        });
    }

    static void Stretch(GameObject go)
    {
        var rect = (RectTransform)go.transform;
        rect.m_AnchorMin = Vector2.zero;
        rect.m_AnchorMax = Vector2.one;
        rect.sizeDelta = Vector2.zero;
    }

    /// <summary>The grid the editor bakes: every cell of the six cube faces, all walkable ground.</summary>
    static SphereGrid.Cell[] BakeGrid(int size)
    {
        var cells = new SphereGrid.Cell[6 * size * size];
        for (int axis = 0; axis < 6; axis++)
        {
            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {
                    cells[axis * size * size + i * size + j] = new SphereGrid.Cell
                    {
                        Axis = axis, I = i, J = j, Walkable = true, terrain = SphereGrid.TerrainType.Ground
                    };
                }
            }
        }
        return cells;
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using Pomelo.SceneLoader;

/// <summary>
/// Owns the running game. Awake takes the incremental state from the save; Start credits the time
/// away, loads the building, dino and generic resource scenes (their roots are kept, inactive, as
/// prefabs) and then the world scene of the saved world, puts the saved buildings and dinos in it
/// and offers the offline earnings. Each frame it advances the incremental state, and it saves
/// every SaveInterval seconds and on pause.
/// </summary>
public class Game : SingletonMonoBehaviour<Game>
{
    public WorldCamera WorldCamera;
    public AudioMixer AudioMixer;
    public bool LowPerformance;
    public float SaveInterval = 30f;
    public float WorldTransitionTime = 0.5f;

    public bool Ready { get; private set; }
    public IncrementalState Incremental { get; private set; }
    public WorldBehaviour World { get; private set; }

    /// <summary>
    /// The photo mode panel while it is open, the world camera otherwise.
    /// </summary>
    public WorldInputHandler WorldInputHandler
    {
        get
        {
            if (Gui.Views.DinoCamera.Visible)
            {
                return Gui.Views.DinoCamera;
            }
            return WorldCamera;
        }
    }

    Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    Dictionary<IncrementalCurrency, Sprite> currencySprites = new Dictionary<IncrementalCurrency, Sprite>();
    float saveTimer;
    bool changingWorld;

    /// <summary>
    /// The state is there from Awake: the views that are open in the scene read it when enabled.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        SaveGame save = SaveManager.Current;
        if (save.IncrementalState == null)
        {
            save.IncrementalState = new IncrementalState();
        }
        Incremental = save.IncrementalState;
    }

    IEnumerator Start()
    {
        SaveGame save = SaveManager.Current;
        UpdateMusicAndSFX();

        OfflineProgress progress = CreditTimeAway();
        DinoAnalytics.RegisterOfflineTimeEvent(progress.TimeSpan);

        List<string> scenes = new List<string>();
        foreach (BuildingType type in BuildingTypes.List)
        {
            AddUnique(scenes, type.SceneName);
        }
        foreach (Dino dino in Dinos.List)
        {
            AddUnique(scenes, dino.SceneName);
        }
        foreach (GenericResource resource in GenericResources.List)
        {
            AddUnique(scenes, resource.SceneName);
        }

        SceneLoader.RequestBatch batch = new SceneLoader.RequestBatch(SceneLoader.Context.Game);
        for (int i = 0; i < scenes.Count; i++)
        {
            batch.AddScene(scenes[i], KeepPrefab);
        }
        yield return batch.WaitUntilDone();

        yield return SceneLoader.Instance.LoadSceneUnique(SceneLoader.Context.Game, save.CurrentWorld, WorldLoaded).WaitUntilDone();
        SpawnWorld();
        Gui.Views.BuildingStats.Generate();
        Incremental.OnChange?.Invoke();

        for (int i = 0; i < progress.Diff.Count; i++)
        {
            if (progress.Diff[i].Amount > 0)
            {
                Gui.Views.OfflineOffer.Show(progress);
                break;
            }
        }

        if (!save.StartTutorialComplete)
        {
            Gui.Views.StartTutorial.onTutorialDone += ScheduleFirstGiftAndRateUs;
            Gui.Views.StartTutorial.StartTutorial();
        }
        else
        {
            ScheduleFirstGiftAndRateUs();
        }

        NotificationsByTimeSlots.Setup();
    }

    /// <summary>
    /// The first gift and the first rating ask come once the start tutorial is complete, also for
    /// a save whose tutorial was complete before they were scheduled.
    /// </summary>
    static void ScheduleFirstGiftAndRateUs()
    {
        GiftManager.ScheduleFirstGift();
        RateUsPanel.ScheduleFirstAsk();
    }

    /// <summary>
    /// Runs when the world scene has loaded, before its objects Start: the game is ready from here,
    /// so the building sites set up their build buttons against a ready game before the saved
    /// buildings are put on them.
    /// </summary>
    void WorldLoaded(GameObject root)
    {
        World = root.GetComponent<WorldBehaviour>();
        Ready = true;
    }

    static void AddUnique(List<string> list, string name)
    {
        if (!list.Contains(name))
        {
            list.Add(name);
        }
    }

    void KeepPrefab(GameObject root)
    {
        root.SetActive(false);
        prefabs[root.scene.name] = root;
    }

    void Update()
    {
        if (!Ready)
        {
            return;
        }

        Incremental.Update(Time.deltaTime, SaveManager.Current.AdBoostSeconds);
        SaveManager.Current.LastIncrementalUpdate = DateTime.Now;
        SaveManager.Current.AddPlayTime(Time.deltaTime);

        if (Incremental.CanPrestige())
        {
            Gui.Views.TopBar.ShowAsteroid();
        }
        else
        {
            Gui.Views.TopBar.HideAsteroid();
        }

        saveTimer += Time.deltaTime;
        if (saveTimer >= SaveInterval)
        {
            saveTimer = 0;
            SaveIncremental();
        }
    }

    /// <summary>
    /// Frames do not run while the app is paused, so the time away is credited on resume.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            SaveIncremental();
        }
        else
        {
            CreditTimeAway();
        }
    }

    OfflineProgress CreditTimeAway()
    {
        SaveGame save = SaveManager.Current;
        OfflineProgress progress = UpdateOfflineTime(DateTime.Now - save.LastIncrementalUpdate, save.AdBoostSeconds);
        save.LastIncrementalUpdate = DateTime.Now;
        return progress;
    }

    /// <summary>
    /// Advances the incremental state by the given time, the first adBoostSeconds of it boosted,
    /// and returns what each currency gained.
    /// </summary>
    public OfflineProgress UpdateOfflineTime(TimeSpan time, double adBoostSeconds)
    {
        List<IncrementalAmount> before = new List<IncrementalAmount>(Incremental.Amounts);

        Incremental.Update(time.TotalSeconds, adBoostSeconds);

        List<IncrementalAmount> diff = new List<IncrementalAmount>();
        for (int i = 0; i < Incremental.Amounts.Count; i++)
        {
            IncrementalAmount after = Incremental.Amounts[i];
            BigNum previous = 0;
            for (int j = 0; j < before.Count; j++)
            {
                if (before[j].Currency == after.Currency)
                {
                    previous = before[j].Amount;
                }
            }
            diff.Add(new IncrementalAmount(after.Currency, after.Amount - previous));
        }
        return new OfflineProgress(time, diff);
    }

    public void SaveIncremental()
    {
        SaveManager.Current.IncrementalState = Incremental;
        SaveManager.Current.LastIncrementalUpdate = DateTime.Now;
        SaveManager.Save();
    }

    void SpawnWorld()
    {
        for (int i = 0; i < World.BuildingSites.Length; i++)
        {
            BuildingSite site = World.BuildingSites[i];
            if (Incremental.GetBuildingOfType(BuildingTypes.ByName(site.BuildingType)) != null)
            {
                site.SpawnInstant();
            }
        }

        for (int i = 0; i < Incremental.DinoStates.Count; i++)
        {
            if (Incremental.DinoStates[i].World == World.WorldName)
            {
                SpawnDino(Incremental.DinoStates[i]).StartMoving();
            }
        }

        foreach (GenericStateWorldObject worldObject in World.GetComponentsInChildren<GenericStateWorldObject>(true))
        {
            if (Incremental.IsGenericUnlocked(worldObject.ResourceName))
            {
                SpawnGeneric(worldObject).Activate();
            }
        }
    }

    void ClearWorld()
    {
        for (int i = 0; i < World.BuildingSites.Length; i++)
        {
            World.BuildingSites[i].Clear();
        }

        for (int i = 0; i < World.Dinos.Count; i++)
        {
            Destroy(World.Dinos[i].gameObject);
        }
        World.Dinos.Clear();

        foreach (GenericStateWorldObject worldObject in World.GetComponentsInChildren<GenericStateWorldObject>(true))
        {
            worldObject.Content.DestroyChildren();
        }
    }

    DinoBehaviour SpawnDino(DinoState state)
    {
        GameObject go = Instantiate(FindDinoPrefab(state.Name));
        go.name = state.Name;
        go.transform.SetParent(World.transform, false);

        DinoBehaviour dino = go.GetComponent<DinoBehaviour>();
        dino.Dino = state.Dino;
        dino.SpherePosition = World.Grid.ChooseRandomEmptyPosition(dino.walkableTerrain);
        dino.Activate(World);
        World.Dinos.Add(dino);
        return dino;
    }

    /// <summary>
    /// Puts a hidden copy of the resource's model under the world object; Activate shows it.
    /// </summary>
    GenericStateBehaviour SpawnGeneric(GenericStateWorldObject worldObject)
    {
        GenericResource resource = GenericResources.ByName(worldObject.ResourceName);
        GameObject go = Instantiate(prefabs[resource.SceneName]);
        go.name = resource.SceneName;
        go.transform.SetParent(worldObject.Content, false);
        return go.GetComponent<GenericStateBehaviour>();
    }

    /// <summary>
    /// Buys the next dino in list order (after the last one bought), puts it in this world and
    /// shows it in the unlock panel.
    /// </summary>
    public void BuyDino()
    {
        Dino[] dinos = Dinos.List;
        int index = (SaveManager.Current.LastDinoIndex + 1) % dinos.Length;
        IncrementalUpgrade upgrade = dinos[index].IncrementalUpgrade;
        if (!Incremental.CanBuy(upgrade))
        {
            return;
        }

        Incremental.Buy(upgrade);
        SaveManager.Current.LastDinoIndex = index;
        DinoState state = Incremental.DinoStates[Incremental.DinoStates.Count - 1];
        state.World = World.WorldName;
        // Buy announced the change before the dino had a world, so the per-world counts refresh now.
        Incremental.OnChange?.Invoke();

        Gui.Views.DinoUnlock.Push(SpawnDino(state));

        for (int i = 0; i < dinos.Length; i++)
        {
            if (Incremental.FindDinoState(dinos[i].Name) == null)
            {
                return;
            }
        }
        Achievements.AchievementManager.Instance.NotifyUnlockAllDinosaurs();
    }

    public void DoPrestige()
    {
        if (!Incremental.CanPrestige())
        {
            return;
        }
        StartCoroutine(PrestigeCoroutine());
    }

    IEnumerator PrestigeCoroutine()
    {
        Incremental.Prestige();
        ClearWorld();
        Achievements.AchievementManager.Instance.NotifyPrestige();
        Gui.Views.TopBar.HideAsteroid();

        ChangeWorld("Earth", false);
        while (changingWorld)
        {
            yield return null;
        }

        Gui.Views.BuildingStats.Generate();
        World.Housing.ShowCurrentHousing();
        UpdateClothes();
        World.AsteroidSequence.Play();
        SaveIncremental();
    }

    /// <summary>
    /// Swaps the world scene for the named one and fills it from the incremental state; with
    /// transition the camera zooms out before the swap and back in after it.
    /// </summary>
    public void ChangeWorld(string world, bool transition)
    {
        if (world == SaveManager.Current.CurrentWorld)
        {
            return;
        }
        SaveManager.Current.CurrentWorld = world;
        changingWorld = true;
        StartCoroutine(ChangeWorldCoroutine(world, transition));
    }

    IEnumerator ChangeWorldCoroutine(string world, bool transition)
    {
        float distance = WorldCamera.Distance;
        if (transition)
        {
            yield return ZoomCamera(WorldCamera.MaxDistance, WorldTransitionTime);
        }

        Ready = false;
        SceneLoader loader = SceneLoader.Instance;
        yield return loader.UnloadSceneAsync(SceneLoader.Context.Game, World.gameObject.scene);
        yield return loader.LoadSceneUnique(SceneLoader.Context.Game, world, WorldLoaded).WaitUntilDone();

        SpawnWorld();
        Gui.Views.BuildingStats.Generate();
        changingWorld = false;
        Incremental.OnChange?.Invoke();

        if (transition)
        {
            yield return ZoomCamera(distance, WorldTransitionTime);
        }
    }

    IEnumerator ZoomCamera(float target, float time)
    {
        float start = WorldCamera.Distance;
        for (float t = 0; t < time; t += Time.deltaTime)
        {
            WorldCamera.Distance = Mathf.Lerp(start, target, t / time);
            yield return null;
        }
        WorldCamera.Distance = target;
    }

    public void DoAgeTransition(Age from, Age to)
    {
        StartCoroutine(AgeTransitionCoroutine(to));
    }

    IEnumerator AgeTransitionCoroutine(Age to)
    {
        while (changingWorld)
        {
            yield return null;
        }

        if (to.Name == "Mars")
        {
            yield return GenericTransition(IncrementalState.MARS_STATE_NAME, "Mars");
            yield break;
        }

        World.AgeTransition.Play();
        UpdateClothes();
        World.Housing.ShowCurrentHousing();
    }

    /// <summary>
    /// Reached after the Rockets tech: the rocket is built and the game moves to the Moon.
    /// </summary>
    public void DoMoonTransition()
    {
        StartCoroutine(GenericTransition(IncrementalState.MOON_STATE_NAME, "Moon"));
    }

    /// <summary>
    /// Unlocks the generic resource that leads to another world, shows it being built if this world
    /// has a place for it, and goes to that world when the panel closes.
    /// </summary>
    IEnumerator GenericTransition(string resourceName, string world)
    {
        while (changingWorld)
        {
            yield return null;
        }

        Incremental.Unlock(new IncrementalUpgrade { Type = IncrementalUpgradeType.Generic, Name = resourceName });

        foreach (GenericStateWorldObject worldObject in World.GetComponentsInChildren<GenericStateWorldObject>(true))
        {
            if (worldObject.ResourceName == resourceName)
            {
                Gui.Views.BuildingCreate.Push(SpawnGeneric(worldObject), worldObject, () => ChangeWorld(world, true));
                yield break;
            }
        }
        ChangeWorld(world, true);
    }

    public GameObject FindBuildingPrefab(string buildingType)
    {
        return prefabs[BuildingTypes.ByName(buildingType).SceneName];
    }

    public GameObject FindDinoPrefab(string dinoName)
    {
        return prefabs[Dinos.ByName(dinoName).SceneName];
    }

    public Sprite GetCurrencySprite(IncrementalCurrency currency)
    {
        Sprite sprite;
        if (!currencySprites.TryGetValue(currency, out sprite))
        {
            sprite = Resources.Load<Sprite>("Currencies/" + currency);
            currencySprites[currency] = sprite;
        }
        return sprite;
    }

    public void SetAudioSourceRange(float minDistance, float maxDistance)
    {
        for (int i = 0; i < World.BuildingSites.Length; i++)
        {
            if (World.BuildingSites[i].BuildingBehaviour != null)
            {
                World.BuildingSites[i].BuildingBehaviour.SetAudioSourceRange(minDistance, maxDistance);
            }
        }
    }

    public void ResetAudioSourceRanges()
    {
        for (int i = 0; i < World.BuildingSites.Length; i++)
        {
            if (World.BuildingSites[i].BuildingBehaviour != null)
            {
                World.BuildingSites[i].BuildingBehaviour.ResetAudioSourceRange();
            }
        }
    }

    /// <summary>
    /// Dresses every dino again for the current age: in the world, inside buildings and in the
    /// dino list.
    /// </summary>
    public void UpdateClothes()
    {
        for (int i = 0; i < World.Dinos.Count; i++)
        {
            World.Dinos[i].UpdateClothes();
        }
        foreach (DinoInBuilding dino in World.GetComponentsInChildren<DinoInBuilding>(false))
        {
            dino.UpdateClothes();
        }
        Gui.Views.DinoList.UpdateClothes();
    }

    /// <summary>
    /// The mixer exposes the music and effects group volumes; off is -80 dB.
    /// </summary>
    public void UpdateMusicAndSFX()
    {
        AudioMixer.SetFloat("MusicVolume", SaveManager.Current.Music ? 0f : -80f);
        AudioMixer.SetFloat("SFXVolume", SaveManager.Current.SFX ? 0f : -80f);
    }
}

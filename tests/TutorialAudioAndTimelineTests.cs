/*
 * Tests for the start tutorial, the StepsTutorial step machine, the building and gift hints,
 * music, audio events and pools, the Timeline audio and particle tracks, and the debug panel's
 * button boxes. Most tests reach a goal by tapping the planet through TapWorldUntil, then check
 * which hints and panels are active. Several tests build components directly, or set private
 * fields through reflection, to reach one piece of behaviour without using the game's scenes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;

public class TutorialAudioAndTimelineTests : GameTest
{
    static void TapWorldUntil(Func<bool> done)
    {
        // The limit of 2000 taps stops a goal that is never reached from looping forever, and the
        // assertion afterwards reports it.
        for (int i = 0; i < 2000 && !done(); i++)
        {
            TapPlanet(1);
        }
        Assert.True(done(), "tapping never got there");
    }

    static T Asset<T>() where T : ScriptableObject
    {
        return (T)ScriptableObject.CreateInstance(typeof(T));
    }

    static Building Workplace1()
    {
        return State.GetBuildingOfType(ResourceList<BuildingType, BuildingTypes>.ByName("Workplace1"));
    }

    [Fact]
    public void TheStartTutorialGuidesToTheFirstImprovementsAndResumesAfterARestart()
    {
        StartGame();
        StartTutorialPanel tutorial = Gui.Views.StartTutorial;
        Assert.True(tutorial.Visible);
        Assert.True(tutorial.TapTheWorld.activeSelf);
        Frames(1);
        Assert.Equal("Tap the world!", tutorial.TapTheWorldText.Target.text);
        Assert.False(tutorial.BuyFarm.Visible);

        TapPlanet(1);
        // The hint text changes after the first tap, and RunUntil gives it up to 3 frames to
        // happen.
        RunUntil(() => tutorial.TapTheWorldText.Target.text == "Tap the world again!", 3);
        TapWorldUntil(() => !tutorial.TapTheWorld.activeSelf);
        Click(Gui.Views.BuildingStats.DinoUnlockButton.Button);
        Click(Gui.Views.DinoUnlock.CloseButton);
        Frames(60);
        TapWorldUntil(() => tutorial.BuyFarm.Visible);
        // Tapping the first site's build button is what ends the farm hint.
        Click(Game.Instance.World.BuildingSites[0].BuildButton.BuildButton);
        Frames(2);
        Assert.False(tutorial.BuyFarm.Visible);
        Click(Gui.Views.BuildingCreate.CloseButton);
        Frames(60);

        // Saved after the workplace: a restart goes on from there, not from the tap hint.
        Restart();
        Frames(2);
        tutorial = Gui.Views.StartTutorial;
        Assert.True(tutorial.Visible);
        Assert.False(tutorial.TapTheWorld.activeSelf);
        BuildingHUDStats hud = Gui.Views.BuildingStats.GetBuildingHud(Workplace1());
        TapWorldUntil(() => hud.TapTutorial.activeSelf);
        // Two improvements of Workplace1 finish the start tutorial and make the dino button
        // usable. After that a restart does not show it again.
        for (int i = 0; i < 2; i++)
        {
            TapWorldUntil(() => hud.ImproveButton.interactable);
            Click(hud.ImproveButton);
        }
        Frames(60);
        Assert.False(tutorial.Visible);
        Assert.True(Gui.Views.TopBar.DinoButton.Button.interactable);
        Restart();
        Assert.False(Gui.Views.StartTutorial.Visible);

        // The panel's coroutine of the same guide goes on from the building stats at each Next.
        tutorial = Gui.Views.StartTutorial;
        Rich();
        Game.Instance.StartCoroutine(tutorial.TutorialCoroutine());
        // The coroutine locks camera dragging while it guides and unlocks it when it ends after
        // two calls to Next.
        RunUntil(() => !Game.Instance.WorldCamera.EnableDrag);
        tutorial.Next();
        Frames(2);
        tutorial.Next();
        RunUntil(() => Game.Instance.WorldCamera.EnableDrag);
    }

    /// <summary>
    /// A StepsTutorial of actions "a" that log their index and wait steps "w" (for input), "l" (Workplace2
    /// at level 5) and "c" (Workplace1 at level 5 or its level 3 affordable).
    /// </summary>
    static StepsTutorial Tutorial(string steps, List<string> log)
    {
        // Each step character becomes a TutorialStep. Every step has an amount of 5, and every
        // step except 'l' targets Workplace1.
        var tutorial = new GameObject("Tutorial").AddComponent<StepsTutorial>();
        var data = new TutorialStep[steps.Length];
        var types = new Dictionary<char, TutorialStep.StepType>
        {
            { 'a', TutorialStep.StepType.CustomAction }, { 'w', TutorialStep.StepType.WaitInput },
            { 'l', TutorialStep.StepType.WaitForImprovementLevel }, { 'c', TutorialStep.StepType.WaitForImprovementCost },
        };
        for (int i = 0; i < steps.Length; i++)
        {
            // The index is copied inside the loop so that each listener logs its own step, not the
            // loop's final value.
            int index = i;
            data[i] = new TutorialStep { stepType = types[steps[i]], customAction = new UnityEvent(), amount = 5, buildingName = steps[i] == 'l' ? "Workplace2" : "Workplace1" };
            data[i].customAction.AddListener(() => log.Add("action " + index));
        }
        // m_Steps is private, so it has to be set through reflection.
        typeof(StepsTutorial).GetField("m_Steps", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(tutorial, data);
        // "safe" is logged only when onStep reports a step as the first one run, which is a place
        // where the tutorial can resume.
        tutorial.onStep += (step, first) => { if (first) log.Add("safe " + step); };
        tutorial.onTutorialDone += () => log.Add("done");
        return tutorial;
    }

    [Fact]
    public void StepsTutorialRunsActionsAtOnceWaitsForItsStepsAndResumesOnlyAfterAWaitStep()
    {
        var log = new List<string>();
        StepsTutorial tutorial = Tutorial("awaaw", log);
        // Action 0 runs at once, and step 1 then holds the tutorial until there is input.
        tutorial.StartTutorial();
        Frames(3);
        Assert.Equal(new[] { "action 0" }, log);

        // Input passes step 1. Step 2 follows a wait step, so it is logged as safe. Actions 2 and
        // 3 then run, and the tutorial stops at step 4.
        tutorial.Input();
        Frames(1);
        Assert.Equal(new[] { "action 0", "safe 2", "action 2", "action 3" }, log);
        tutorial.Input();
        Frames(2);
        Assert.Equal("done", log[log.Count - 1]);

        // Step 2 follows a wait step, so it is resumed there; step 3 follows an action, so it starts over.
        log.Clear();
        // Starting at 2 runs actions 2 and 3 and then waits at step 4. Starting at 3 goes back to
        // step 0 and waits at step 1, so "action 0" is logged last.
        Tutorial("awaaw", log).StartTutorial(2);
        Tutorial("awaaw", log).StartTutorial(3);
        Assert.Equal(new[] { "safe 2", "action 2", "action 3", "action 0" }, log);

        // An improvement-cost step waits for its own workplace, bought or not, and is a wait step.
        StartGame();
        var unbought = new List<string>();
        // Workplace1 is not bought and its level 3 cannot be afforded, so the tutorial stays at
        // step 0.
        Tutorial("cawa", unbought).StartTutorial();
        Frames(3);
        Assert.Empty(unbought);
        log.Clear();
        State.Unlock(BuildingTypes.ByName("Workplace1").IncrementalUpgrade);
        State.Unlock(BuildingTypes.ByName("Workplace2").IncrementalUpgrade);
        State.GetBuildingOfType(BuildingTypes.ByName("Workplace2")).ImprovementLevel = 5;
        // 'l' passes at once because Workplace2 is already at level 5. 'c' then waits until Rich
        // makes level 3 affordable, which releases both tutorials.
        Tutorial("lcawa", log).StartTutorial();
        Frames(4);
        Assert.Empty(log);
        Rich();
        Frames(2);
        // The step after each 'c' is logged as safe, so 'c' counts as a wait step.
        Assert.Equal(new[] { "safe 2", "action 2" }, log);
        Assert.Equal(new[] { "safe 1", "action 1" }, unbought);
        // Reaching the level with level 3 affordable goes on once.
        log.Clear();
        // At level 5 the cost step passes at once, and the action after it runs once.
        Workplace1().ImprovementLevel = 5;
        Tutorial("cawa", log).StartTutorial();
        Frames(3);
        Assert.Equal(new[] { "safe 1", "action 1" }, log);
    }

    /// <summary>A save whose start tutorial is done and whose gift is due, started again.</summary>
    void StartAfterTheStartTutorial()
    {
        // The save is changed after the first start and only then restarted, so the flags are
        // loaded as stored values.
        StartGame();
        SaveManager.Current.StartTutorialComplete = true;
        SaveManager.Current.NextGiftTime = DateTime.Now;
        Restart();
    }

    [Fact]
    public void TheHoldAndTapBuildingTutorialsShowOnWorkplace1AndEndWhenDone()
    {
        StartAfterTheStartTutorial();
        BuildingSite site = Game.Instance.World.BuildingSites[0];
        TapWorldUntil(() => site.BuildButton.BuildButton.interactable);
        Click(site.BuildButton.BuildButton);
        Click(Gui.Views.BuildingCreate.CloseButton);
        Frames(60);
        BuildingHUDStats hud = Gui.Views.BuildingStats.GetBuildingHud(Workplace1());
        Assert.False(hud.HoldTutorial.activeSelf);

        // With a million taps every improvement is affordable. The hold hint shows after nine
        // improvement clicks and the tenth hides it.
        State.IncrementAmount(new IncrementalAmount(IncrementalCurrency.Taps, new BigNum(1e6)));
        TapPlanet(1);
        for (int i = 0; i < 9; i++)
        {
            Click(hud.ImproveButton);
        }
        Assert.True(hud.HoldTutorial.activeSelf);
        Click(hud.ImproveButton);
        Assert.False(hud.HoldTutorial.activeSelf);

        // The new-tech tutorial is another job's; then 20 minutes of play.
        SaveManager.Current.NewTechTutorialComplete = true;
        Frames(1);
        Assert.False(hud.BuildingTapTutorial.activeSelf);
        // 1201 s is just past 20 minutes of play, and only then does the building tap hint appear.
        Engine.Frame(1201f);
        Frames(1);
        Assert.True(hud.BuildingTapTutorial.activeSelf);
        // Tapping the building itself completes that tutorial, and the completion is saved.
        Tap(ScreenPoint(site.BuildingBehaviour.transform.position));
        Assert.True(SaveManager.Current.TapBuildingTutorialComplete);
        Restart();
        Assert.True(SaveManager.Current.HoldTutorialComplete && SaveManager.Current.TapBuildingTutorialComplete);
    }

    [Fact]
    public void TheNewTechMarkerHidesInPhotoModeAndTheGiftHintLastsUntilTheShopIsVisited()
    {
        StartAfterTheStartTutorial();
        GameObject giftHint = Gui.Views.MainMenu.VisitShopForGiftTutorial;
        Frames(40);
        // The gift hint stays up until the shop is opened. The second click closes the shop again.
        Assert.True(giftHint.activeSelf);
        Click(Gui.Views.MainMenu.Shop.Button);
        Frames(40);
        Assert.False(giftHint.activeSelf);
        Click(Gui.Views.MainMenu.Shop.Button);

        TechAgeItem paleo = Array.Find(Gui.Views.TechList.GetComponentsInChildren<TechAgeItem>(), item => item.Age.Name == "Paleo");
        Assert.False(paleo.NewTechTutorial.activeSelf);
        TapWorldUntil(() => State.CanBuy(ResourceList<Dino, Dinos>.List[0].IncrementalUpgrade));
        Click(Gui.Views.BuildingStats.DinoUnlockButton.Button);
        Click(Gui.Views.DinoUnlock.CloseButton);
        // The Paleo tech hint appears only after the first dino has been unlocked and more tapping
        // has happened.
        TapWorldUntil(() => paleo.NewTechTutorial.activeSelf);
        // Photo mode, as the camera button opens it.
        Gui.Views.DinoCamera.Show();
        Frames(2);
        // The hint is hidden while photo mode is open and comes back once it is closed.
        Assert.False(paleo.NewTechTutorial.activeSelf);
        Click(Gui.Views.DinoCamera.CloseButton);
        Frames(60);
        Assert.True(paleo.NewTechTutorial.activeSelf);
    }

    [Fact]
    public void MusicFollowsTheLatestAgeAndGoesQuietWhenTurnedOffAndButtonsClick()
    {
        StartGame();
        Music music = UnityEngine.Object.FindObjectOfType<Music>();
        AudioSource paleo = music.BaseMusicByAge[0], ancient = music.BaseMusicByAge[1];
        Frames(10);
        Assert.True(paleo.isPlaying);
        Assert.False(ancient.isPlaying);

        // With an extra condition the Ancient song comes in once Cloth is bought (another job's), and the Paleo one fades out.
        music.extraConditions = new[] { new Music.ExtraCondition { age = "Ancient", targetType = IncrementalUpgradeType.Tech, targetName = "Cloth" } };
        State.Unlock(new IncrementalUpgrade { Type = IncrementalUpgradeType.Tech, Name = "Cloth" });
        Frames(10);
        Assert.True(ancient.isPlaying);
        // A volume strictly between 0.01 and 0.99 shows that the Paleo song is in the middle of
        // fading, not simply cut off.
        Assert.InRange(paleo.volume, 0.01f, 0.99f);
        // By 2.5 s the fade is complete and the old song has stopped playing.
        Engine.Run(2.5f);
        Assert.Equal(0f, paleo.volume);
        Assert.False(paleo.isPlaying);
        // With fewer songs than ages unlocked, the last song plays.
        music.BaseMusicByAge = new[] { paleo };
        Frames(1);
        Assert.True(paleo.isPlaying);

        // A button with ButtonAudio plays its click on its own pooled source.
        Click(Gui.Views.MainMenu.Settings.Button);
        AudioSource click = Gui.Views.MainMenu.Settings.Button.GetComponent<AudioSourcePool>().Sources[0];
        Assert.True(click.isPlaying);
        Assert.Same(Gui.Views.MainMenu.Settings.Button.GetComponent<ButtonAudio>().AudioEvent.Clips[0], click.clip);

        Click(Gui.Views.Settings.Music);
        // Turning the music off sets the mixer's MusicVolume to -80 dB.
        Assert.Equal(-80f, Game.Instance.AudioMixer.Values["MusicVolume"]);
    }

    [Theory]
    [InlineData("AgeTransition")]
    [InlineData("AsteroidSequence")]
    public void MusicFadesOutWhileASequencePlays(string sequence)
    {
        StartGame();
        AudioSource paleo = UnityEngine.Object.FindObjectOfType<Music>().BaseMusicByAge[0];
        var director = (PlayableDirector)typeof(WorldBehaviour).GetField(sequence).GetValue(Game.Instance.World);
        // The sequence lasts 4 s. The music is silent at 2.5 s and plays again at 4.5 s, after the
        // sequence has ended.
        director.m_Duration = 4;
        Frames(10);
        director.Play();
        Engine.Run(2.5f);
        Assert.Equal(0f, paleo.volume);
        Assert.False(paleo.isPlaying);
        Engine.Run(2f);
        Assert.True(paleo.isPlaying);
    }

    [Fact]
    public void AnAudioEventPlaysItsClipsInSequenceWrappingOrAtRandom()
    {
        var clips = new[] { new AudioClip(), new AudioClip(), new AudioClip() };
        var audioEvent = Asset<AudioEvent>();
        audioEvent.Clips = clips;
        audioEvent.SequenceResetTimeout = 1;
        var source = new GameObject("Source").AddComponent<AudioSource>();
        var played = new List<int>();
        // The plays are 0.5 s apart and go 0, 1, 2, then wrap to 0. The fifth play comes 1.5 s
        // after the fourth, which is longer than the 1 s timeout, so it starts again at 0.
        for (int i = 0; i < 5; i++)
        {
            // The last play comes after the reset timeout, so the sequence starts over.
            Engine.Run(i < 4 ? 0.5f : 1.5f);
            audioEvent.Play(source);
            played.Add(Array.IndexOf(clips, source.clip));
        }
        Assert.Equal(new[] { 0, 1, 2, 0, 0 }, played);

        audioEvent.Mode = AudioClipConfigVariationMode.Random;
        var picked = new HashSet<int>();
        // Sixty random picks out of three clips are expected to cover all three.
        for (int i = 0; i < 60; i++)
        {
            audioEvent.Play(source);
            picked.Add(Array.IndexOf(clips, source.clip));
        }
        Assert.Equal(new[] { 0, 1, 2 }, new SortedSet<int>(picked));
    }

    [Fact]
    public void AnAudioSourcePoolReusesIdleSourcesAndGrowsOnlyUpToItsMaximum()
    {
        var pool = new GameObject("Pool").AddComponent<AudioSourcePool>();
        pool.MaxSources = 2;
        // An idle source is handed out again. A new one is made only when every existing source is
        // playing.
        AudioSource first = pool.GetSource();
        Assert.Same(first, pool.GetSource());
        first.clip = new AudioClip();
        first.Play();
        AudioSource second = pool.GetSource();
        Assert.NotSame(first, second);
        second.clip = first.clip;
        second.Play();

        // Both busy at the maximum: the next one is taken in turn, cutting it off.
        Assert.Same(first, pool.GetSource());
        Assert.Same(second, pool.GetSource());
        Assert.Equal(2, pool.Sources.Count);
        // Once first stops it is idle again, so it is reused before any busy source.
        first.Stop();
        Assert.Same(first, pool.GetSource());
    }

    [Fact]
    public void TimelinePlaysTheAudioEventAndParticleSystemTracks()
    {
        // Timeline's part: a director on the root, one clip per track, the mixer, the clip's playable, then the frames.
        var root = new GameObject("Cutscene");
        var director = root.AddComponent<PlayableDirector>();
        var graph = PlayableGraph.Create();

        var audioEvent = Asset<AudioEvent>();
        audioEvent.Clips = new[] { new AudioClip() };
        var audioTrack = Asset<AudioEventControlTrack>();
        var audioClip = Asset<AudioEventControlClip>();
        audioClip.template.AudioEvent = audioEvent;
        int plays = 0;
        audioEvent.OnPlay = () => plays++;
        var audioMixer = audioTrack.CreateTrackMixer(graph, root, 2);
        var audio = (ScriptPlayable<AudioEventControlPlayable>)audioClip.CreatePlayable(graph, root);
        var overlapping = (ScriptPlayable<AudioEventControlPlayable>)audioClip.CreatePlayable(graph, root);
        graph.Connect(audio, 0, audioMixer, 0);
        graph.Connect(overlapping, 0, audioMixer, 1);
        audio.GetBehaviour().OnGraphStart(audio);
        overlapping.GetBehaviour().OnGraphStart(overlapping);
        // The clip starts at 0.3 s into the timeline, and the source is set to that same position.
        audio.SetTime(0.3);
        audio.GetBehaviour().ProcessFrame(audio, default, null);
        // A clip overlapping it plays on a source of its own.
        overlapping.GetBehaviour().ProcessFrame(overlapping, default, null);
        AudioSource source = root.GetComponent<AudioSourcePool>().Sources[0];
        Assert.True(source.isPlaying);
        Assert.Equal(0.3f, source.time, 3);
        Assert.True(root.GetComponent<AudioSourcePool>().Sources[1].isPlaying);
        // In step with the timeline (0.4 s against 0.45 s) it plays on; 0.3 s off it is played again.
        Frames(6);
        audio.SetTime(0.45);
        audio.GetBehaviour().ProcessFrame(audio, default, null);
        Assert.Equal(2, plays);
        audio.SetTime(0.7);
        audio.GetBehaviour().ProcessFrame(audio, default, null);
        Assert.Equal(3, plays);

        var particles = root.AddComponent<ParticleSystem>();
        particles.m_Bursts = new[] { new ParticleSystem.Burst(5) };
        var particleTrack = Asset<ParticleSystemControlTrack>();
        var particleClip = Asset<ParticleSystemControlClip>();
        particleClip.template.emit = true;
        particleTrack.m_Clips.Add(new UnityEngine.Timeline.TimelineClip { asset = particleClip });
        // The track is bound to the particle system through the director on the root.
        director.SetGenericBinding(particleTrack, particles);
        var particleMixer = particleTrack.CreateTrackMixer(graph, root, 1);
        var burst = (ScriptPlayable<ParticleSystemControlPlayable>)particleClip.CreatePlayable(graph, root);
        graph.Connect(burst, 0, particleMixer, 0);
        particles.Play();
        // Starting the graph stops the particle system even though it was already playing.
        burst.GetBehaviour().OnGraphStart(burst);
        Assert.False(particles.isPlaying);
        // The first frame starts playback without emitting. The second frame emits the burst of 5.
        burst.GetBehaviour().ProcessFrame(burst, default, null);
        Assert.True(particles.isPlaying);
        Assert.Equal(0, particles.EmittedCount);
        burst.GetBehaviour().ProcessFrame(burst, default, null);
        Assert.Equal(5, particles.EmittedCount);
    }

    /// <summary>A box on the interface at screen point (x, y), above all before it.</summary>
    static GameObject Box(string name, float x, float y, float width, float height, params Type[] components)
    {
        var go = new GameObject(name);
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        // The pivot is at zero, so (x, y) is the box's lower-left corner. Each new child is drawn
        // on top of the earlier ones.
        var rect = (RectTransform)go.transform;
        rect.SetParent(Gui.Instance.transform, false);
        rect.pivot = Vector2.zero;
        rect.sizeDelta = new Vector2(width, height);
        rect.position = new Vector3(x, y, 0);
        return go;
    }

    [Fact]
    public void TheDebugPanelPaintsTheTopmostButtonUnderEachPoint()
    {
        StartGame();
        // Backdrop covers 0–20 on both axes with no button. Lower is x 0–10, y 0–20. Upper is x
        // 5–15, y 0–10, above Lower. Cover is x 12–20, y 0–5, above everything and with no button.
        Box("Backdrop", 0, 0, 20, 20, typeof(Image));
        Box("Lower", 0, 0, 10, 20, typeof(Image), typeof(Button));
        Box("Upper", 5, 0, 10, 10, typeof(Image), typeof(Button));
        Box("Cover", 12, 0, 8, 5, typeof(Image));
        DebugPanel panel = Gui.Instance.GetComponentInChildren<DebugPanel>(true);
        panel.width = panel.height = 20;

        panel.ShowButtonBoxes();

        Texture2D boxes = panel.DebugImage.sprite.texture;
        // (2,15) hits only Lower. (7,5) hits Upper where it overlaps Lower, so the topmost button
        // wins and the two colours differ.
        Color lower = boxes.GetPixel(2, 15), upper = boxes.GetPixel(7, 5), none = new Color(0, 0, 0, 0);
        Assert.NotEqual(none, lower);
        Assert.NotEqual(none, upper);
        Assert.NotEqual(lower, upper);
        Assert.Equal(lower, boxes.GetPixel(7, 15));
        Assert.Equal(upper, boxes.GetPixel(13, 7));
        // At (13,2) Cover is on top of Upper, so nothing is painted. At (17,15) only Backdrop is
        // there, and it is not a button.
        Assert.Equal(none, boxes.GetPixel(13, 2));
        Assert.Equal(none, boxes.GetPixel(17, 15));
    }
}

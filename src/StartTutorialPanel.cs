/*
 * Runs the opening tutorial in one of two ways. StartTutorial hands control to a StepsTutorial and
 * saves the step number whenever a step reports it is safe to resume from, so a later launch
 * restarts from that step; when it finishes, the tech list returns and completion is saved.
 * TutorialCoroutine instead drives a scripted sequence that waits frame by frame on game state
 * (tap count, dinos owned, the first Workplace1 building and its improvement level) and on Next
 * calls, which set m_Next. Update keeps the BuyFarm marker over the first building site once the
 * game is ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Callback = System.Action;

public class StartTutorialPanel : Panel
{
    public StepsTutorial tutorial;

    public float CameraTransitionTime = 0.4f;

    public GameObject TapTheWorld;
    public TextSource TapTheWorldText;
    public BuildingHUDBase BuyFarm;

    public event Callback onTutorialDone;

    bool m_Next;

    public void StartTutorial()
    {
        Show();
        Gui.Views.TechList.Pop();

        // Removing before adding keeps handlers from stacking when StartTutorial runs more than
        // once.
        tutorial.onStep -= OnTutorialStep;
        tutorial.onStep += OnTutorialStep;

        tutorial.onTutorialDone -= OnTutorialDone;
        tutorial.onTutorialDone += OnTutorialDone;

        tutorial.StartTutorial(SaveManager.Current.StartTutorialStep);
    }

    void OnTutorialDone()
    {
        Gui.Views.TechList.Push();
        SaveManager.Current.StartTutorialComplete = true;
        onTutorialDone?.Invoke();
        SaveManager.Save();
        Hide();
    }

    void OnTutorialStep(int aStep, bool isSafe)
    {
        // Unsafe steps are not saved, so a restart resumes from the last safe step.
        if (isSafe)
        {
            SaveManager.Current.StartTutorialStep = aStep;
            SaveManager.Save();
        }
    }

    public IEnumerator TutorialCoroutine()
    {
        Show();

        Gui.Views.TechList.Pop();

        TapTheWorld.SetActive(true);
        BuyFarm.gameObject.SetActive(false);
        // Each loop checks once per frame; this one ends on the first tap and the next once the
        // count moves past 1.
        while (Game.Instance.Incremental.GetAmount(IncrementalCurrency.Taps).Amount == 0)
        {
            yield return null;
        }

        Play("TapText");
        TapTheWorldText.SetLocalizedKey("TapTheWorldAgain");
        while (Game.Instance.Incremental.GetAmount(IncrementalCurrency.Taps).Amount == 1)
        {
            yield return null;
        }
 
        Play("TapText");
        TapTheWorldText.SetLocalizedKey("TapTheWorldAgainAndAgain");
        // Ends when the player has enough taps to afford the first dino or already owns one.
        while (Game.Instance.Incremental.GetAmount(IncrementalCurrency.Taps).Amount < GameVars.DinoCosts[0].Amount
            && Game.Instance.Incremental.DinosTotal == 0)
        {
            yield return null;
        }

        TapTheWorld.SetActive(false);

        while (Game.Instance.Incremental.DinosTotal == 0)
        {
            yield return null;
        }

        Gui.Views.TopBar.Play("DinoTutorial");
        while (Gui.Views.DinoUnlock.Visible)
        {
            yield return null;
        }

        BuyFarm.gameObject.SetActive(true);
        while (Game.Instance.Incremental.GetBuildingOfType(BuildingTypes.ByName("Workplace1")) == null) 
        {
            yield return null;
        }

        BuyFarm.gameObject.SetActive(false);
        Building building = Game.Instance.Incremental.GetBuildingOfType(BuildingTypes.ByName("Workplace1"));
        BuildingHUDStats buildingHUD = Gui.Views.BuildingStats.GetBuildingHud(building);
        Game.Instance.WorldCamera.LookAt(buildingHUD.BuildingBehaviour.transform.position + GameVars.BuildingCenterOffset);
        
        Game.Instance.WorldCamera.Distance = 100;
        Game.Instance.WorldCamera.TransitionFromCustom(Game.Instance.WorldCamera.CustomFollow, CameraTransitionTime);

        while (Gui.Views.BuildingCreate.Visible)
        {
            yield return null;
        }

        Game.Instance.WorldCamera.EnableDrag = false;
        Game.Instance.WorldCamera.EnableZoom = false;
        Play("BuildingStats1");
        // Waits for Next; m_Next is reset afterwards so the following stage waits for a fresh
        // call.
        while (!m_Next)
        {
            yield return null;
        }
        m_Next = false;

        Play("BuildingStats2");
        while (!m_Next)
        {
            yield return null;
        }
        m_Next = false;

        Play("BuildingStatsExit");
        while (IsPlaying)
        {
            yield return null;
        }
        Game.Instance.WorldCamera.EnableDrag = true;
        Game.Instance.WorldCamera.EnableZoom = true;

        buildingHUD.TapTutorial.SetActive(true);
        // Waits until the player raises this building to improvement level 2.
        while (building.ImprovementLevel < 2)
        {
            yield return null;
        }
        buildingHUD.TapTutorial.SetActive(false);

        // Wait for star effect to finish...
        while (IsPlaying)
        {
            yield return null;
        }

        Hide();
        Gui.Views.TechList.Push();
        SaveManager.Current.StartTutorialComplete = true;
        SaveManager.Save();
    }

    protected override void Update()
    {
        base.Update();

        if (!Game.Instance.Ready)
            return;

        // Uses the first building site, so World.BuildingSites needs at least one entry.
        Vector3 pos = Game.Instance.World.BuildingSites[0].Content.transform.position;
        BuyFarm.Position(pos);
    }

    public void Next()
    {
        m_Next = true;
        tutorial.Input();
    }
}

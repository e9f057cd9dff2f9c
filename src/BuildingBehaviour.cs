/*
 * Drives the scene object for one building. Setup stores the Building and hides every iteration
 * child, then UpdateLevelIteration shows the child matching the building's level and takes its
 * timeline. Each frame, Update plays that timeline at four times speed shortly after a building
 * tap, pauses it while a world tap is recent, and otherwise plays it at normal speed. A world tap
 * sets a tremors flag on the dino animators, which Update clears once the timeout passes. A
 * building tap clears that flag, plays the tap timeline and reports the tap to MissionsManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

public class BuildingBehaviour : MonoBehaviour {
    public AudioSource[] AudioSources;
    public Transform BuildingIterationsParent;
    public Transform StatsPivot;
    public PlayableDirector TapTimeline, Timeline;
    float lastTap;
    float lastBuildingTap;
    /// <summary>
    /// Seconds a tap counts as recent, used for timeline speed, tremor reset and ignoring world
    /// taps.
    /// </summary>
    float TapTimeout = 0.5f;
    bool tapped;

    public Building Building { get; private set; }
    public List<DinoInBuilding> Dinos = new List<DinoInBuilding>();

    public void Setup(BuildingSite site, Building building) {
        Building = building;

        if (BuildingIterationsParent == null) {
            BuildingIterationsParent = transform;
        }

        for (int i = 0; i < BuildingIterationsParent.childCount; i++) {
            BuildingIterationsParent.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void UpdateLevelIteration() {
        int currentIteration = Building.LevelIterations;

        for (int i = 0; i < BuildingIterationsParent.childCount; i++) {
            // Shows the child whose index equals the level, and clamps a level past the end to the
            // last child; for example, level 5 with 3 children shows child 2.
            bool active = i == currentIteration || currentIteration >= BuildingIterationsParent.childCount && i == BuildingIterationsParent.childCount - 1;
            Transform child = BuildingIterationsParent.GetChild(i);
            child.gameObject.SetActive(active);

            if (active) {
                // Update then drives the timeline of whichever iteration is visible.
                Timeline = child.GetComponentInChildren<PlayableDirector>(true);
            }
        }
    }

    float defaultMinDistance, defaultMaxDistance;
    public void SetAudioSourceRange(float minDistance, float maxDistance) {
        for (int i = 0; i < AudioSources.Length; i++) {
            if (AudioSources[i] == null) continue;

            // Zero marks defaults as not yet captured, so they are taken once from the first
            // non-null source.
            if (defaultMinDistance == 0) {
                defaultMinDistance = AudioSources[i].minDistance;
                defaultMaxDistance = AudioSources[i].maxDistance;
            }

            AudioSources[i].minDistance = minDistance;
            AudioSources[i].maxDistance = maxDistance;
        }
    }

    public void ResetAudioSourceRange() {
        // Nothing to restore if SetAudioSourceRange never captured defaults.
        if (defaultMinDistance == 0) return;
        for (int i = 0; i < AudioSources.Length; i++) {
            if (AudioSources[i] == null) continue;

            AudioSources[i].minDistance = defaultMinDistance;
            AudioSources[i].maxDistance = defaultMaxDistance;
        }
    }

    void Update() {
        if (Building == null || string.IsNullOrEmpty(Building.BuildingTypeName)) {
            return;
        }

        if (Timeline) {
            if (Time.time - lastBuildingTap < TapTimeout) {
                SetSpeed(4);
            } else if (tapped) {
                SetSpeed(0);
            } else {
                SetSpeed(1);
            }
        }

        if (tapped && Time.time - lastTap > TapTimeout) {
            tapped = false;

            for (int i = 0; i < Dinos.Count; i++) {
                if (Dinos[i].Animator && Dinos[i].Animator.HasParam("tremors"))
                    Dinos[i].Animator.SetBool("tremors", false);
            }
        }
    }

    void SetSpeed(int speed) {
        // Speed zero only pauses and leaves the graph's speed as it was, so a later resume sets
        // the rate again only if it differs.
        if (speed == 0 && Timeline.state == PlayState.Playing) {
            Timeline.Pause();
        } else if (speed > 0 && Timeline.state != PlayState.Playing) {
            Timeline.Resume();
        }

        var graph = Timeline.playableGraph;
        // The root playable exists only while the director's graph is valid.
        if (graph.IsValid()) {
            var rootPlayable = Timeline.playableGraph.GetRootPlayable(0);
            if (speed != 0 && rootPlayable.GetSpeed() != speed) {
                rootPlayable.SetSpeed(speed);
            }
        }
    }

    public void TapWorld() {
        // World taps within the timeout after a building tap are ignored, so they neither start
        // tremors nor pause the timeline.
        if (Time.time - lastBuildingTap < TapTimeout) return;

        tapped = true;
        lastTap = Time.time;

        for (int i = 0; i < Dinos.Count; i++) {
            if (Dinos[i].Animator && Dinos[i].Animator.HasParam("tremors"))
                Dinos[i].Animator.SetBool("tremors", true);
        }
    }

    public void TapBuilding() {
        tapped = true;
        lastTap = lastBuildingTap = Time.time;

        for (int i = 0; i < Dinos.Count; i++) {
            if (Dinos[i].Animator && Dinos[i].Animator.HasParam("tremors"))
                Dinos[i].Animator.SetBool("tremors", false);
        }

        if (TapTimeline) TapTimeline.Play();

        MissionsManager.Inst.RegisterBuildingTap(Building.BuildingTypeName);
    }
}

using System;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Base of every view: shows and hides its GameObject and plays the view's named timelines.
/// A timeline is a PlayableDirector on an active child whose GameObject carries the name (not
/// under a nested view), e.g. a child "Intro" plays on Show and a child "Outro" on Hide; a name
/// with no such child completes at once.
/// </summary>
public class GuiView : MonoBehaviour
{
    public event Action onShow;
    public event Action onHide;

    PlayableDirector currentTimeline;
    Action currentOnComplete;

    /// <summary>
    /// The view is shown while its GameObject is active; it stays visible while the Outro of a
    /// Hide plays (see Hiding).
    /// </summary>
    public bool Visible
    {
        get
        {
            return gameObject.activeSelf;
        }
    }

    public bool Hiding { get; private set; }

    /// <summary>
    /// True while the timeline last started by Play has not finished.
    /// </summary>
    public bool IsPlaying
    {
        get
        {
            return currentTimeline != null;
        }
    }

    public virtual void Start()
    {
        // Nothing to set up: timelines are looked up by name when they are played.
    }

    protected virtual void Update()
    {
        // A timeline is done once its director no longer plays (it stops at its end).
        if (currentTimeline != null && currentTimeline.state != PlayState.Playing)
        {
            Action onComplete = currentOnComplete;
            currentTimeline = null;
            currentOnComplete = null;
            if (onComplete != null)
                onComplete();
        }
    }

    public virtual void Show()
    {
        ShowInstant();
        Play("Intro");
    }

    public virtual void ShowInstant()
    {
        // Showing again during a Hide cancels it, so its Outro no longer ends in HideInstant.
        if (Hiding)
        {
            StopCurrentTimeline();
            Hiding = false;
        }

        gameObject.SetActive(true);

        if (onShow != null)
            onShow();
    }

    public virtual void Hide()
    {
        if (!Visible || Hiding)
            return;

        Hiding = true;
        Play("Outro", HideInstant);
    }

    public virtual void HideInstant()
    {
        bool wasVisible = Visible;

        // An inactive view cannot finish a timeline, so whatever runs is dropped.
        StopCurrentTimeline();
        Hiding = false;
        gameObject.SetActive(false);

        if (wasVisible && onHide != null)
            onHide();
    }

    /// <summary>
    /// Plays the named timeline from its start in place of the current one (whose onComplete is
    /// dropped) and calls onComplete when it has finished.
    /// </summary>
    public void Play(string name, Action onComplete = null)
    {
        StopCurrentTimeline();

        PlayableDirector timeline = FindTimeline(name);
        if (timeline == null)
        {
            if (onComplete != null)
                onComplete();
            return;
        }

        currentTimeline = timeline;
        currentOnComplete = onComplete;
        timeline.time = 0;
        timeline.Play();
    }

    /// <summary>
    /// Plays the named timeline from its start on its own: it neither replaces nor waits for the
    /// current timeline and has no completion.
    /// </summary>
    public void PlaySingle(string name)
    {
        PlayableDirector timeline = FindTimeline(name);
        if (timeline == null)
            return;

        timeline.time = 0;
        timeline.Play();
    }

    /// <summary>
    /// Puts the named timeline at normalizedTime of its duration (1 = its end pose) and evaluates
    /// it there. Sampling the playing timeline at its end lets it finish on the next Update.
    /// </summary>
    public void Sample(string name, float normalizedTime = 1)
    {
        PlayableDirector timeline = FindTimeline(name);
        if (timeline == null)
            return;

        timeline.time = normalizedTime * timeline.duration;
        timeline.Evaluate();
    }

    public void StopCurrentTimeline()
    {
        if (currentTimeline != null)
            currentTimeline.Stop();

        currentTimeline = null;
        currentOnComplete = null;
    }

    PlayableDirector FindTimeline(string name)
    {
        PlayableDirector[] timelines = GetComponentsInChildren<PlayableDirector>(false);
        for (int i = 0; i < timelines.Length; i++)
        {
            // Timelines under a nested view (e.g. the TechAgeItems of the TechListPanel) are that
            // view's own.
            if (timelines[i].gameObject.name == name && timelines[i].GetComponentInParent<GuiView>() == this)
                return timelines[i];
        }
        return null;
    }
}

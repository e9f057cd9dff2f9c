/*
 * Shows a horizontal strip of age items and toggles an expanded tech view over it. Init waits for
 * the game to be ready, clones AgeTemplate once per age, hides the template and wires the close
 * button, then after a frame snaps the scroll to the last unlocked age. Update eases the scroll
 * back to that age once the user has stopped dragging for 0.2 seconds or a new age unlocks. It
 * also swaps content padding between 200 and 800 by screen aspect. Toggle switches the tech view
 * with intro or outro animations and forwards the state to every age item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TechListPanel : Panel
{
    public TechAgeItem AgeTemplate;
    public PomeloScrollRect AgesScroll;
    public GameObject TechsBackground;
    public TMP_Text AgeChangeTitle;
    public Button CloseButton;
    public HorizontalLayoutGroup ContentLayout;

    /// <summary>
    /// scrollVelocity is the velocity SmoothDamp carries between frames. lastScrollingTime is when
    /// the user last moved the scroll. dirtyScroll requests easing toward the target, jumpScroll
    /// makes that easing snap instantly, and lastScrollAge is the age the scroll last aimed at.
    /// </summary>
    private float scrollVelocity;
    private float lastScrollingTime;
    private bool dirtyScroll;
    private Age lastScrollAge;
    private bool jumpScroll = true;
    private List<TechAgeItem> ageItems = new List<TechAgeItem>();
    private bool techsVisible;

    public bool TechsVisible { get { return techsVisible; } }

    public override void Start()
    {
        base.Start();
        TechsBackground.SetActive(false);
        // Started on Game.Instance so disabling this panel does not stop Init.
        Game.Instance.StartCoroutine(Init());
    }

    private void OnEnable()
    {
        // Re-enabling requests an instant snap to the current age on the next static Update frame.
        dirtyScroll = true;
        jumpScroll = true;
    }

    private IEnumerator Init()
    {
        while (!Game.Instance.Ready)
        {
            yield return null;
        }
        foreach (Age age in Ages.List)
        {
            TechAgeItem ageItem = Instantiate<TechAgeItem>(AgeTemplate, AgeTemplate.transform.position, AgeTemplate.transform.rotation, AgeTemplate.transform.parent);
            ageItem.Setup(age, this);
            ageItems.Add(ageItem);
        }
        AgeTemplate.gameObject.SetActive(false);
        if (CloseButton)
        {
            CloseButton.onClick.AddListener(delegate { Toggle(false, true); });
            CloseButton.gameObject.SetActive(false);
        }

        // The extra frame gives the layout group time to position the new items before
        // TargetScrollPosition reads their anchoredPosition.
        yield return null;
        ResetPosition();
    }

    public override void ShowInstant()
    {
        base.ShowInstant();
        ResetPosition();
    }

    public override void Hide()
    {
        base.Hide();
        Toggle(false, false);
    }

    public void ResetPosition()
    {
        // Before Init has built the items, TargetScrollPosition would index an empty list, so
        // nothing is done.
        if (ageItems == null || ageItems.Count == 0)
        {
            return;
        }
        AgesScroll.horizontalNormalizedPosition = TargetScrollPosition();
    }

    public void Toggle()
    {
        Toggle(!techsVisible);
    }

    public void Toggle(bool active, bool animated = true)
    {
        // Do nothing if already toggled
        if (techsVisible == active)
        {
            return;
        }

        techsVisible = active;
        // The viewport's top offset is 200 while techs are visible and zero otherwise.
        AgesScroll.viewport.offsetMax = !techsVisible ? Vector2.zero : new Vector2(0, 200);

        if (techsVisible)
        {
            if (animated)
            {
                Play("AgesIntro");
            }
            else
            {
                Sample("AgesIntro");
            }

            TechsBackground.SetActive(true);
            if (CloseButton)
            {
                CloseButton.gameObject.SetActive(true);
            }
        }
        else
        {
            if (CloseButton)
            {
                CloseButton.gameObject.SetActive(false);
            }
            if (animated)
            {
                // On an animated close, the background is hidden only in Play's completion
                // callback, so it stays visible during the outro.
                Play("AgesOutro", delegate
                {
                    TechsBackground.SetActive(false);
                });
            }
            else
            {
                Sample("AgesOutro");
                TechsBackground.SetActive(false);
            }
        }

        for (int i = 0; i < ageItems.Count; ++i)
        {
            ageItems[i].ToggleList(techsVisible);
        }
    }

    protected override void Update()
    {
        base.Update();
        // Easing runs only while the scroll is static, items exist and the user has not touched it
        // for over 0.2 seconds.
        if (dirtyScroll && AgesScroll.IsStatic && ageItems.Count > 0 && Time.time - lastScrollingTime > 0.2f)
        {
            float target = TargetScrollPosition();
            // SmoothDamp moves one step per frame with a 0.5 second smooth time and a 10000 speed
            // cap.
            AgesScroll.horizontalNormalizedPosition = Mathf.SmoothDamp(
                AgesScroll.horizontalNormalizedPosition,
                target,
                ref scrollVelocity,
                0.5f,
                10000.0f
            );
            // do this check in case we over shoot or give a pause to our scrolling
            dirtyScroll = Mathf.Abs(target - AgesScroll.horizontalNormalizedPosition) > 0.001f;
            // Easing ends within 0.001 of the target. A finished ease, or a pending jump, sets the
            // position exactly on the target.
            if (!dirtyScroll || jumpScroll)
            {
                AgesScroll.horizontalNormalizedPosition = target;
            }
            // Remembering the age lets the last branch detect a newly unlocked age and schedule a
            // smooth scroll to it.
            lastScrollAge = Game.Instance.Incremental.LastUnlockedAge();
        }
        else if (!AgesScroll.IsStatic)
        {
            // Any user scrolling resets the velocity and timestamp and schedules a smooth, not
            // instant, return after the pause.
            scrollVelocity = 0;
            lastScrollingTime = Time.time;
            dirtyScroll = true;
            jumpScroll = false;
        }
        else if (lastScrollAge != Game.Instance.Incremental.LastUnlockedAge())
        {
            dirtyScroll = true;
            jumpScroll = false;
        }

        //update layout size each frame...
        if (ContentLayout.padding.left == 200 && Screen.width * 1.0f / Screen.height > 0.75f)
        {
            // Padding switches only from one of the two known values. Above a 0.75 width-to-height
            // ratio (1920x1080 gives 1.78) it widens to 800; at or below it (1080x1920 gives 0.56)
            // it narrows to 200.
            ContentLayout.padding = new RectOffset(800, 800, 0, 0);
        }
        else if (ContentLayout.padding.left == 800 && Screen.width * 1.0f / Screen.height <= 0.75f)
        {
            ContentLayout.padding = new RectOffset(200, 200, 0, 0);
        }
    }

    private float TargetScrollPosition()
    {
        Age lastUnlockedAge = Game.Instance.Incremental.LastUnlockedAge();
        // Falls back to the first item when no item matches the last unlocked age.
        TechAgeItem lastUnlockedAgeItem = ageItems[0];
        for (int i = 0; i < ageItems.Count; ++i)
        {
            if (ageItems[i].Age == lastUnlockedAge)
            {
                lastUnlockedAgeItem = ageItems[i];
                break;
            }
        }
        Vector2 agePosition = lastUnlockedAgeItem.RectTransform.anchoredPosition;
        // Item x minus half the viewport width, divided by content width. E.g. x 1500, viewport
        // 1000 and content 4000 give (1500-500)/4000 = 0.25.
        return (agePosition.x - AgesScroll.viewport.rect.width / 2) / AgesScroll.content.sizeDelta.x; 
    }

    public override bool HandlesBackButton
    {
        get
        {
            // The back button is claimed only while the tech view is open, and OnBackButton closes
            // it with animation.
            return techsVisible;
        }
    }

    public override void OnBackButton()
    {
        Toggle(false);
    }

    public bool ShowingNewTechTutorial()
    {
        foreach(TechAgeItem item in ageItems)
        {
            if (item.NewTechTutorial.activeSelf)
            {
                return true;
            }
        }
        return false;
    }
}

/*
 * A collapsible section of the tech list for one age. Setup creates a row for each tech whose Age
 * matches, hides the template and list, and subscribes to game changes and to the dino camera
 * showing or hiding. UpdateState greys the header while the age is locked, scales a progress line
 * by the share of unlocked techs, and shows a marker when any tech in the age can be bought.
 * UpdateTutorialState then shows the new-tech hint only when that marker is on, the tutorial is
 * not complete and neither the dino camera nor the dino photo is visible. The toggle button plays
 * a sound and defers to the owning TechListPanel.
 */
using System.Numerics;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using galrira.Unity.Utils;
using Callback = System.Action;

public class TechAgeItem : GuiView
{
    public TMP_Text TitleText;
    public TechListItem ItemTemplate;
    public GameObject List;
    public Button Toggle;
    public GameObject ButtonIcon;
    public GameObject NewMarker;
    public GameObject NewTechTutorial;
    public Image AgeLineMarker;
    public RectTransform ProgressLine;
    public GameObject BeforeLine;
    public Graphic ToggleOpenGraphic;
    public Graphic ToggleCloseGraphic;

    public Age Age;

    public AudioEvent OpenSound;
    public AudioEvent CloseSound;

    TechListPanel techList;

    RectTransform rectTransform;
    public RectTransform RectTransform
    {
        get
        {
            if (rectTransform == null)
            {
                rectTransform = GetComponent<RectTransform>();
            }
            return rectTransform;
        }
    }

    public void Setup(Age age, TechListPanel techList)
    {
        this.Age = age;
        this.techList = techList;

        LocalizationHelper.LocalizeFont(TitleText);
        TitleText.text = age.DisplayName.ToUpper();
        BeforeLine.SetActive(age.Name == "Paleo");

        foreach (Tech tech in Techs.List)
        {
            if (tech.Age == age.Name)
            {
                TechListItem newItem = Instantiate(ItemTemplate, ItemTemplate.transform.position, 
                    ItemTemplate.transform.rotation, ItemTemplate.transform.parent);

                newItem.Setup(tech);
            }
        }

        List.SetActive(false);
        ItemTemplate.gameObject.SetActive(false);

        // Unsubscribing first keeps a repeated Setup from registering UpdateState twice on
        // OnChange.
        Game.Instance.Incremental.OnChange -= UpdateState;
        Game.Instance.Incremental.OnChange += UpdateState;

        Gui.Views.DinoCamera.onHide += UpdateTutorialState;
        Gui.Views.DinoCamera.onShow += UpdateTutorialState;

        Toggle.onClick.AddListener(ToggleOnClick);

        UpdateState();
    }

    void ToggleOnClick()
    {
        // The sound is chosen from the list state before Toggle flips it: visible means this click
        // closes.
        if (techList.TechsVisible)
        {
            CloseSound.Play(AudioManager.GetSource(Gui.Instance.gameObject), 0);
        }
        else
        {
            OpenSound.Play(AudioManager.GetSource(Gui.Instance.gameObject), 0);
        }

        techList.Toggle();
    }

    public void ToggleList(bool active)
    {
        // Opening a locked age falls through to the outro branch, so its list stays closed.
        if (active && Game.Instance.Incremental.AgeUnlocked(Age))
        {
            Play("Intro");
            List.SetActive(true);
            Toggle.targetGraphic = ToggleCloseGraphic;
        }
        else
        {
            // The list is deactivated only when the outro finishes, so it stays visible while the
            // animation plays.
            Play("Outro", () =>
            {
                List.SetActive(false);
            });
            Toggle.targetGraphic = ToggleOpenGraphic;
        }
    }

    private void OnEnable()
    {
        UpdateState();
    }

    void UpdateState()
    {
        // Skipped while inactive; OnEnable reruns it so the display catches up when the item is
        // shown again.
        if (!gameObject.activeInHierarchy)
            return;

        bool unlocked = Game.Instance.Incremental.AgeUnlocked(Age);
        bool nextUnlocked = Game.Instance.Incremental.NextAgeUnlocked(Age);

        Toggle.interactable = unlocked;

        Color color = unlocked
            ? Color.white
            : new Color(0.3529412f, 0.3529412f, 0.3529412f);
        
        AgeLineMarker.color = color;
        TitleText.color = color;

        ButtonIcon.SetActive(unlocked && !nextUnlocked);

        bool canBuy = false;
        int techCount = 0;
        int techTotal = 0;

        foreach (Tech tech in Techs.List)
        {
            if (tech.Age == Age.Name)
            {
                if (Game.Instance.Incremental.CanBuy(tech.IncrementalUpgrade))
                {
                    canBuy = true;
                }

                if (Game.Instance.Incremental.IsTechUnlocked(tech.Name))
                {
                    techCount++;
                }

                techTotal++;
            }
        }

        if (techTotal > 0)
        {
            // Example: 3 of 8 techs unlocked on a 400-wide item gives a 150-wide line; the
            // techTotal check avoids dividing by zero for an age with no techs.
            ProgressLine.sizeDelta = new UnityEngine.Vector2(techCount * RectTransform.sizeDelta.x / techTotal, ProgressLine.sizeDelta.y);
        }

        NewMarker.SetActive(canBuy);
        UpdateTutorialState();
    }

    void UpdateTutorialState()
    {
        NewTechTutorial.SetActive(
            NewMarker.activeSelf
            && !SaveManager.Current.NewTechTutorialComplete
            && !Gui.Views.DinoCamera.Visible
            && !Gui.Views.DinoPhoto.Visible
        );
    }
}

/*
 * Presents a dino in its unlock scene. Push fills the texts, moves the dino to the housing
 * reference point, puts it on the DinoUnlock layer, and removes the Dino layer from the world
 * camera. It then plays the unlock animation and hides the MP_ props. Hide undoes these steps: it
 * restores the mask and layer, drops the dino at a random empty grid position, restarts its
 * movement, shows the props again and clears the reference.
 */
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;

public class DinoUnlockPanel : Panel
{
    public Transform DinoContainer;
    public TMPro.TMP_Text DescriptionText;
    public TMPro.TMP_Text BonusText;
    public Button CloseButton;
    public Button BackgroundButton;

    public float DinoScale = 30;

    DinoBehaviour dinoBehaviour;

    public override void Start()
    {
        base.Start();

        CloseButton.onClick.AddListener(() =>
        {
            Pop();
            if (Gui.Views.RateUs.ShouldShow)
                Gui.Views.RateUs.Show();
        });
        BackgroundButton.onClick.AddListener(() =>
        {
            // Tapping the background while the intro plays samples Intro at 1.0.
            if (IsPlaying)
                Sample("Intro", 1.0f);
        });

        LocalizationHelper.LocalizeFont(DescriptionText);
        LocalizationHelper.LocalizeFont(BonusText);
    }

    public void Push(DinoBehaviour dinoBehaviour)
    {
        Push();

        this.dinoBehaviour = dinoBehaviour;

        var dinoState = Game.Instance.Incremental.FindDinoState(dinoBehaviour.Dino.Name);
        // Line breaks in the display name are removed so it shows on one line.
        DescriptionText.text = dinoBehaviour.Dino.DisplayName.Replace("\n", string.Empty);
        // The bonus text is empty when the dino has no state or no multipliers.
        BonusText.text = dinoState != null && dinoState.Multipliers.Length > 0 ? dinoState.Multipliers[0].DisplayDescription : string.Empty;

        dinoBehaviour.StopMoving();

        var start = Game.Instance.World.Housing.CurrentDinoReference;
        dinoBehaviour.transform.position = start.position;
        dinoBehaviour.transform.rotation = start.rotation;

        dinoBehaviour.transform.ChangeLayer(Layer.DinoUnlock);
        Game.Instance.WorldCamera.CustomFollow = Game.Instance.World.Housing.CurrentDinoStartCamera;
        Game.Instance.WorldCamera.AudioListener.transform.localPosition = Vector3.back * 100;
        // Clearing the Dino bits hides the other dinos, while this one stays visible on the
        // DinoUnlock layer.
        Game.Instance.WorldCamera.Camera.cullingMask = Game.Instance.WorldCamera.Camera.cullingMask & ~Layer.DinoMask;

        if (dinoBehaviour.UnlockAudio)
            dinoBehaviour.UnlockAudio.Play();

        dinoBehaviour.Animator.SetBool("unlock", true);
        SetActiveProps(dinoBehaviour.transform, false);
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void Hide()
    {
        base.Hide();

        Game.Instance.WorldCamera.CustomFollow = null;
        Game.Instance.WorldCamera.Camera.cullingMask = Game.Instance.WorldCamera.Camera.cullingMask | Layer.DinoMask;

        // This guard skips the restore when no dino was pushed. Clearing the field at the end
        // means a second Hide does not repeat it.
        if (dinoBehaviour != null)
        {
            dinoBehaviour.transform.ChangeLayer(Layer.Dino);
            dinoBehaviour.Animator.SetBool("unlock", false);
            dinoBehaviour.SpherePosition = Game.Instance.World.Grid.ChooseRandomEmptyPosition(dinoBehaviour.walkableTerrain);
            dinoBehaviour.StartMoving();

            SetActiveProps(dinoBehaviour.transform, true);

            dinoBehaviour = null;
        }
    }

    /// <summary>
    /// Recursion stops at transforms whose names start with MP_. Those objects are toggled whole,
    /// and their children are not visited.
    /// </summary>
    void SetActiveProps(Transform t, bool active)
    {
        if (t == null)
            return;

        if (t.name.StartsWith("MP_"))
        {
            t.gameObject.SetActive(active);
        }
        else
        {
            for (int i = 0; i < t.childCount; i++)
            {
                SetActiveProps(t.GetChild(i), active);
            }
        }
    }

    public override bool HandlesBackButton
    {
        get
        {
            return true;
        }
    }

    public override void OnBackButton()
    {
        Pop();
    }


}

/*
 * Base for GUI panels. Each frame after the game is ready, it fades its CanvasGroup to 0 while the
 * GUI's current hide mask shares a bit with PanelMask, and back to 1 otherwise. While hidden it
 * blocks interaction and turns off the DisableOnHide objects. Push and Pop go through the Gui
 * panel stack.
 */
using System;
using UnityEngine;

public class Panel : GuiView
{
    public event Action onPop;

    public PanelMask PanelMask;
    public PanelMask HidesMask;

    public GameObject[] DisableOnHide;
    public CanvasGroup CanvasGroup;

    float FadeTime = 0.4f;

    public override void Start()
    {
        base.Start();

        // Uses the assigned group, then one found on this object, then a newly added one, so
        // Update always has a group to work with.
        if (CanvasGroup == null)
            CanvasGroup = GetComponent<CanvasGroup>();

        if (CanvasGroup == null)
            CanvasGroup = gameObject.AddComponent<CanvasGroup>();
    }

    protected override void Update()
    {
        base.Update();

        if (!Game.Instance.Ready)
            return;

        float desiredAlpha = 1f;

        if ((Gui.Views.CurrentHideMask & PanelMask) != 0)
            desiredAlpha = 0f;

        CanvasGroup.interactable = desiredAlpha > 0f;

        if (DisableOnHide != null)
        {
            // desiredAlpha is always 0 or 1, so these objects follow the hide state at once
            // instead of waiting for the fade.
            foreach (var obj in DisableOnHide)
                obj.SetActive(desiredAlpha == 1f);
        }

        if (CanvasGroup.alpha < desiredAlpha)
        {
            // With FadeTime 0.4 at 60 fps, alpha moves about 0.042 per frame, so a full fade takes
            // about 0.4 s.
            CanvasGroup.alpha += Time.deltaTime / FadeTime;
            CanvasGroup.alpha = Mathf.Clamp01(CanvasGroup.alpha);
        }
        else if (CanvasGroup.alpha > desiredAlpha)
        {
            CanvasGroup.alpha -= Time.deltaTime / FadeTime;
            CanvasGroup.alpha = Mathf.Clamp01(CanvasGroup.alpha);
        }
    }

    public void Push()
    {
        Gui.Instance.PushPanel(this);
    }

    public void Pop()
    {
        Gui.Instance.PopPanel(this);
        // onPop fires after the Gui has popped the panel.
        if (onPop != null)
            onPop();
    }

    public virtual bool HandlesBackButton { get { return false; } }
    public virtual void OnBackButton() { }
}

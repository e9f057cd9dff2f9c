using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root of the interface: owns the GuiViews registry, the panel stack and the back key.
/// </summary>
public class Gui : SingletonMonoBehaviour<Gui>
{
    GuiViews views;
    Canvas canvas;
    readonly List<Panel> panels = new List<Panel>();

    /// <summary>
    /// The GuiViews component on the Gui object or one of its children.
    /// </summary>
    public static GuiViews Views
    {
        get
        {
            Gui gui = Instance;
            if (gui.views == null)
                gui.views = gui.GetComponentInChildren<GuiViews>(true);
            return gui.views;
        }
    }

    // Platform of the build, fixed when it is compiled.
    public static bool Android
    {
        get
        {
#if UNITY_ANDROID
            return true;
#else
            return false;
#endif
        }
    }

    // Android TV has no define of its own; this is the phone build.
    public static bool AndroidTV
    {
        get
        {
            return false;
        }
    }

    public static bool iOS
    {
        get
        {
#if UNITY_IOS
            return true;
#else
            return false;
#endif
        }
    }

    public static bool AppleTV
    {
        get
        {
#if UNITY_TVOS
            return true;
#else
            return false;
#endif
        }
    }

    public Canvas Canvas
    {
        get
        {
            if (canvas == null)
                canvas = GetComponentInChildren<Canvas>(true);
            return canvas;
        }
    }

    void Start()
    {
        // Every panel under the Gui, so GuiViews.CurrentHideMask and BackButton see all of them.
        Views.All.Clear();
        Views.All.AddRange(GetComponentsInChildren<Panel>(true));
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            BackButton();
    }

    /// <summary>
    /// Shows the panel and puts it on top of the stack (once).
    /// </summary>
    public void PushPanel(Panel panel)
    {
        panels.Remove(panel);
        panels.Add(panel);
        panel.Show();
    }

    /// <summary>
    /// Hides the panel and takes it off the stack.
    /// </summary>
    public void PopPanel(Panel panel)
    {
        panels.Remove(panel);
        panel.Hide();
    }

    /// <summary>
    /// The Android back key: the topmost open panel that handles it gets OnBackButton, from the
    /// last in the hierarchy; where that is a pushed panel, the last pushed that handles it gets it
    /// instead. With none, the exit confirmation opens.
    /// </summary>
    void BackButton()
    {
        List<Panel> all = Views.All;
        for (int i = all.Count - 1; i >= 0; i--)
        {
            if (TakesBackButton(all[i]))
            {
                (panels.Contains(all[i]) ? panels.FindLast(TakesBackButton) : all[i]).OnBackButton();
                return;
            }
        }

        if (!Views.ConfirmExit.Visible)
            Views.ConfirmExit.Show();
    }

    static bool TakesBackButton(Panel panel)
    {
        return panel.Visible && !panel.Hiding && panel.HandlesBackButton;
    }
}

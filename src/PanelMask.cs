using System;

/// <summary>
/// Parts of the interface a panel belongs to (Panel.PanelMask) or hides while it is open
/// (Panel.HidesMask, GuiViews.GlobalHideMask), one bit each. No code names a single part; Full has
/// every bit set and hides them all.
/// </summary>
[Flags]
public enum PanelMask
{
    Full = ~0
}

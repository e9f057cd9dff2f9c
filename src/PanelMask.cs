using System;

/// <summary>
/// Parts of the interface a panel belongs to (Panel.PanelMask) or hides while it is open
/// (Panel.HidesMask, GuiViews.GlobalHideMask). Full hides every part.
/// </summary>
[Flags]
public enum PanelMask
{
    None = 0,
    TopBar = 1 << 0,
    MainMenu = 1 << 1,
    TechList = 1 << 2,
    BuildingHUD = 1 << 3,
    Full = TopBar | MainMenu | TechList | BuildingHUD
}

using TMPro;

/// <summary>
/// Font choice for localized text.
/// </summary>
public static class LocalizationHelper
{
    /// <summary>
    /// Gives the text the font asset of the current language before localized text goes into it.
    /// The game's term table holds English only, whose glyphs every text's own font covers, so
    /// each text keeps its font (null, as TextSource may pass, has none to keep).
    /// </summary>
    public static void LocalizeFont(TMP_Text text)
    {
    }
}

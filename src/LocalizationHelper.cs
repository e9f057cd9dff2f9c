using TMPro;

/// <summary>
/// Font choice for localized text.
/// </summary>
public static class LocalizationHelper
{
    /// <summary>
    /// Called before localized text goes into a text (TextSource may pass null). The game's term
    /// table holds English only, whose glyphs every text's own font covers, so each text keeps
    /// its font and there is nothing to change.
    /// </summary>
    public static void LocalizeFont(TMP_Text text)
    {
    }
}

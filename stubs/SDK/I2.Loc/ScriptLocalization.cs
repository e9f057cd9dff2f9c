// Stand-in for I2 Localization's ScriptLocalization (Get and the generated per-term properties).
using UnityEngine;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        // The term's text in overrideLanguage or the current language; null for an unknown term.
        // The text is used as it is: English needs no right-to-left fixing, and no parameters are applied.
        public static string Get(string Term, bool FixForRTL = false, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            LanguageSource source = LocalizationManager.Sources[0];
            TermData data = source.GetTermData(Term);
            if (data == null)
            {
                return null;
            }
            return data.GetTranslation(source.GetLanguageIndex(overrideLanguage ?? LocalizationManager.CurrentLanguage));
        }

        public static string AdBoostVideosLeft { get { return Get("AdBoostVideosLeft"); } }
        public static string AdBoostVideosLeftSingular { get { return Get("AdBoostVideosLeftSingular"); } }
        public static string AdBoostVideosNone { get { return Get("AdBoostVideosNone"); } }
        public static string Login { get { return Get("Login"); } }
        public static string Logout { get { return Get("Logout"); } }
        public static string MultiplierAutoTapsPerSecond { get { return Get("MultiplierAutoTapsPerSecond"); } }
        public static string MultiplierDinoTap { get { return Get("MultiplierDinoTap"); } }
        public static string MultiplierTaps { get { return Get("MultiplierTaps"); } }
        public static string MultiplierWorkplace { get { return Get("MultiplierWorkplace"); } }
        public static string NotificationAdBoostEnd { get { return Get("NotificationAdBoostEnd"); } }
        public static string NotificationDinosaur { get { return Get("NotificationDinosaur"); } }
        public static string PhotoShareText { get { return Get("PhotoShareText"); } }
    }
}

// Stand-in for I2 Localization's LocalizationManager (current language and the loaded sources).
using System.Collections.Generic;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static List<LanguageSource> sources;

        static LocalizationManager()
        {
            UnityEngine.Engine.Resetting += ResetState;
        }

        private static void ResetState()
        {
            CurrentLanguage = "English";
            sources = null;
        }

        public static string CurrentLanguage { get; set; } = "English";

        // The term table from Resources/I2Languages.json, read on first use.
        public static List<LanguageSource> Sources
        {
            get
            {
                if (sources == null)
                {
                    sources = new List<LanguageSource> { LanguageSource.FromResources() };
                }
                return sources;
            }
        }
    }
}

// Stand-in for I2 Localization's LanguageSource (the term table), read from Resources/I2Languages.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace I2.Loc
{
    // The file is shaped {"Languages":["English"],"Terms":{"TermName":["English text"], ...}}.
    public class LanguageSource
    {
        private readonly List<string> languages = new List<string>();
        private readonly Dictionary<string, TermData> terms = new Dictionary<string, TermData>();

        internal LanguageSource(string file)
        {
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file)))
            {
                foreach (JsonElement language in document.RootElement.GetProperty("Languages").EnumerateArray())
                {
                    languages.Add(language.GetString());
                }
                foreach (JsonProperty term in document.RootElement.GetProperty("Terms").EnumerateObject())
                {
                    string[] texts = term.Value.EnumerateArray().Select(text => text.GetString()).ToArray();
                    terms[term.Name] = new TermData { Term = term.Name, Languages = texts };
                }
            }
        }

        internal static LanguageSource FromResources()
        {
            return new LanguageSource(Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.json"));
        }

        public TermData GetTermData(string term)
        {
            TermData data;
            terms.TryGetValue(term, out data);
            return data;
        }

        public int GetLanguageIndex(string language)
        {
            return languages.IndexOf(language);
        }
    }
}

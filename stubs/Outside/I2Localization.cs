// Stand-in for the I2 Localization asset: LocalizationManager.GetTermTranslation looks a term up in
// the terms file that ships with the game (data/I2Terms.json, copied next to the program), in the
// current language (the file's first language unless set) or in overrideLanguage. A term that is
// missing gives null. RTL and parameter options do nothing: the game's texts are Chinese.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string TermsFile = Path.Combine(AppContext.BaseDirectory, "data", "I2Terms.json");

        private static List<string> languages;
        private static Dictionary<string, Dictionary<string, string>> terms;
        private static string currentLanguage;

        public static string CurrentLanguage
        {
            get { Load(); return currentLanguage; }
            set { Load(); currentLanguage = value; }
        }

        public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0,
            bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null,
            string overrideLanguage = null)
        {
            Load();
            string language = string.IsNullOrEmpty(overrideLanguage) ? currentLanguage : overrideLanguage;
            if (Term != null && terms.TryGetValue(Term, out Dictionary<string, string> texts)
                && language != null && texts.TryGetValue(language, out string text))
            {
                return text;
            }
            return null;
        }

        private static void Load()
        {
            if (terms != null)
            {
                return;
            }
            languages = new List<string>();
            terms = new Dictionary<string, Dictionary<string, string>>();
            if (!File.Exists(TermsFile))
            {
                EngineHost.Output("Warning: I2 terms file not found: " + TermsFile);
                return;
            }
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(TermsFile));
            foreach (JsonElement l in doc.RootElement.GetProperty("languages").EnumerateArray())
            {
                languages.Add(l.GetString());
            }
            foreach (JsonProperty term in doc.RootElement.GetProperty("terms").EnumerateObject())
            {
                Dictionary<string, string> texts = new Dictionary<string, string>();
                foreach (JsonProperty t in term.Value.EnumerateObject())
                {
                    texts[t.Name] = t.Value.GetString();
                }
                terms[term.Name] = texts;
            }
            currentLanguage = languages.Count > 0 ? languages[0] : null;
        }
    }
}

// Replacement for I2 Localization (I2.Loc): the current language and the term table read from Resources/I2Languages.json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static List<string> languages;
        static Dictionary<string, List<string>> terms;   // term -> its translations, in the order of languages
        static string currentLanguage;

        public static string CurrentLanguage
        {
            get { Load(); return currentLanguage; }
            set
            {
                if (!HasLanguage(value)) return;
                currentLanguage = value;
                foreach (Localize localize in Object.FindObjectsOfType<Localize>())
                    localize.OnLocalize();
            }
        }

        public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true, bool SkipDisabled = true)
        {
            Load();
            return languages.Contains(Language);
        }

        // The term in the current language; a term the table lacks comes back as itself
        public static string GetTranslation(string Term)
        {
            Load();
            int index = languages.IndexOf(currentLanguage);
            if (Term != null && terms.TryGetValue(Term, out List<string> translations) && index >= 0 && index < translations.Count)
                return translations[index];
            return Term;
        }

        static void Load()
        {
            if (languages != null) return;
            languages = new List<string>();
            terms = new Dictionary<string, List<string>>();
            string path = Path.Combine(Resources.Root, "I2Languages.json");
            if (!File.Exists(path)) return;
            JObject table = JObject.Parse(File.ReadAllText(path));
            languages = table["languages"].ToObject<List<string>>();
            terms = table["terms"].ToObject<Dictionary<string, List<string>>>();
            currentLanguage = languages.Count > 0 ? languages[0] : null;
        }
    }
}

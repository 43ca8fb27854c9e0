// Stand-in for the maker's localisation library Ac.Mui. Translations are plain files beside the
// assembly, one a language ("Mui.<two-letter language>.txt"), each line "key=value" ("\n" for a
// line break). A key without a translation for the UI language gives the default value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Ac.Mui
{
    public static class Localization
    {
        private static readonly Dictionary<string, Dictionary<string, string>> Translations = new Dictionary<string, Dictionary<string, string>>();

        public static string GetString(string key)
        {
            return GetString(key, key);
        }

        public static string GetString(string key, string defaultValue)
        {
            return GetString(typeof(Localization).Assembly, key, defaultValue, null, false, false);
        }

        public static string GetString(Assembly assembly, string key, string defaultValue, CultureInfo culture, bool fallbackToEnglish, bool toUpper)
        {
            string language = (culture ?? CultureInfo.CurrentUICulture).TwoLetterISOLanguageName;
            string folder = Path.GetDirectoryName(new Uri(assembly.CodeBase).LocalPath);

            if (!ReadTranslations(folder, language).TryGetValue(key ?? string.Empty, out string text)
                && !(fallbackToEnglish && ReadTranslations(folder, "en").TryGetValue(key ?? string.Empty, out text)))
            {
                text = defaultValue ?? key;
            }

            return toUpper ? text?.ToUpper() : text;
        }

        private static Dictionary<string, string> ReadTranslations(string folder, string language)
        {
            string file = Path.Combine(folder, "Mui." + language + ".txt");
            lock (Translations)
            {
                if (!Translations.TryGetValue(file, out Dictionary<string, string> texts))
                {
                    texts = new Dictionary<string, string>();
                    if (File.Exists(file))
                    {
                        foreach (string line in File.ReadAllLines(file))
                        {
                            int separator = line.IndexOf('=');
                            if (separator > 0)
                            {
                                texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Replace("\\n", "\n");
                            }
                        }
                    }

                    Translations.Add(file, texts);
                }

                return texts;
            }
        }
    }
}

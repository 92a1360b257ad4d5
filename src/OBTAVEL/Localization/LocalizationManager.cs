/*
 * Reads key=value lines from the Strings.txt resource embedded in the assembly into one
 * dictionary, and serves strings by key. GetString loads the file on its first call if nothing is
 * loaded yet. LoadLanguage fills a new dictionary on every call and then raises OnLanguageLoaded.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace OBTAVEL.Localization
{
    public static class Languages
    {
        public enum Language
        {
            Default
        }
    }

    /// <summary>
    /// Strings by key from Strings.txt (key=value lines, embedded in the assembly). The language
    /// is loaded on the first GetString unless LoadLanguage came first.
    /// </summary>
    public static class LocalizationManager
    {
        public static event Action<Languages.Language> OnLanguageLoaded;

        private static Dictionary<string, string> strings;

        public static void LoadLanguage(Languages.Language language)
        {
            strings = new Dictionary<string, string>();
            using (Stream stream = typeof(LocalizationManager).Assembly.GetManifestResourceStream("Strings.txt"))
            using (StreamReader reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    int split = line.IndexOf('=');
                    // split > 0 skips lines with no '=' and lines that start with one. Only the
                    // first '=' splits, so "a=b=c" gives key a with value b=c. A later line with
                    // the same key overwrites the earlier one.
                    if (split > 0)
                        strings[line.Substring(0, split)] = line.Substring(split + 1);
                }
            }
            if (OnLanguageLoaded != null)
                OnLanguageLoaded(language);
        }

        public static string GetString(string key)
        {
            if (strings == null)
                LoadLanguage(Languages.Language.Default);
            // A key that is not in the file throws KeyNotFoundException.
            return strings[key];
        }
    }
}

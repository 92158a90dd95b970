/*
 * Localized strings. Each language has a Resources text file "Localization/<SystemLanguage>" of
 * KEY=text lines. A key is looked up in the system language's file, then in English, and an unknown
 * key is returned as it is.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace UnityUi.Localization
{
    public static class Localization
    {
        private const string LocalizationPath = "Localization/";

        private static Dictionary<string, string> _strings;
        private static Dictionary<string, string> _englishStrings;

        public static string Get(string key)
        {
            if (_strings == null)
            {
                _strings = Load(Application.systemLanguage);
                _englishStrings = Load(SystemLanguage.English);
            }

            string text;
            if (_strings.TryGetValue(key, out text) || _englishStrings.TryGetValue(key, out text))
                return text;
            return key;
        }

        private static Dictionary<string, string> Load(SystemLanguage language)
        {
            var strings = new Dictionary<string, string>();
            var asset = Resources.Load<TextAsset>(LocalizationPath + language);
            if (asset == null)
                return strings;

            var reader = new StringReader(asset.text);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var pivot = line.IndexOf('=');
                if (pivot != -1)
                    strings[line.Substring(0, pivot).Trim()] = line.Substring(pivot + 1).Trim();
            }
            return strings;
        }
    }
}

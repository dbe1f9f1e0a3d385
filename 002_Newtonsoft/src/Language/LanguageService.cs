/*
 * Loads one text asset for the current language into a key-to-text dictionary and serves texts by
 * group and key. The Instance getter builds the service and loads its content on first use.
 * LoadContent can run again to switch languages, and it raises Changed so that listeners can
 * refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Language
{
    /// <summary>
    /// Texts of the current language, read from Resources/Language/&lt;name&gt; (lines "Group/Key=Value").
    /// </summary>
    public class LanguageService
    {
        private static LanguageService instance;

        public static event Action Changed;

        public static LanguageService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageService();
                    instance.LoadContent();
                }
                return instance;
            }
        }

        public LanguageFile Language { get; private set; }

        /// <summary>
        /// Reloads the texts for CurrentLanguage.Language; an unknown language falls back to English.
        /// </summary>
        public void LoadContent()
        {
            TextAsset textAsset = Resources.Load<TextAsset>("Language/" + CurrentLanguage.Language) ?? Resources.Load<TextAsset>("Language/English");
            Language = new LanguageFile(textAsset.name, textAsset.text);
            if (Changed != null)
            {
                Changed();
            }
        }

        public string GetFromFile(string group, string key, string fallback = null, params object[] args)
        {
            string value;
            if (!Language.Texts.TryGetValue(group + "/" + key, out value))
            {
                // A missing key yields the fallback, or else the key itself: with no "AD/NoVideo"
                // line, GetFromFile("AD", "NoVideo") returns "NoVideo".
                value = fallback ?? key;
            }
            // string.Format runs only when args are given, so a text holding literal braces comes
            // back unchanged without args.
            return args != null && args.Length > 0 ? string.Format(value, args) : value;
        }
    }

    public class LanguageFile
    {
        public string Name;

        public Dictionary<string, string> Texts = new Dictionary<string, string>();

        public LanguageFile(string name, string content)
        {
            Name = name;
            foreach (string line in content.Split('\n'))
            {
                int eq = line.IndexOf('=');
                if (line.StartsWith("#") || eq < 0)
                {
                    continue;
                }
                // The key is cut at the first '=' and trimmed. The value keeps its leading spaces,
                // loses a trailing \r from CRLF files, and has each literal \n turned into a
                // newline. A repeated key keeps its last value.
                Texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r').Replace("\\n", "\n");
            }
        }
    }
}

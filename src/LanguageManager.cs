/*
 * Loads the texts once, on first use of Instance, by parsing the JSON text asset into nested
 * dictionaries. GetText looks up a section, then a key within it, and throws KeyNotFoundException
 * when either is missing. Format fills the text's placeholders with string.Format.
 */
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

namespace net.priririx.Lang
{
    /// <summary>
    /// The game's texts from Resources/Lang/English: sections holding keys holding texts.
    /// </summary>
    public class LanguageManager
    {
        private static LanguageManager instance;

        private readonly Dictionary<string, object> sections;

        private LanguageManager()
        {
            sections = (Dictionary<string, object>)Json.Deserialize(Resources.Load<TextAsset>("Lang/English").text);
        }

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                }
                return instance;
            }
        }

        public string GetText(string section, string key)
        {
            return (string)((Dictionary<string, object>)sections[section])[key];
        }

        public string Format(string section, string key, params object[] args)
        {
            return string.Format(GetText(section, key), args);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Hirez.Utilities;

namespace Hirez.Patcher
{
    /// <summary>
    /// The launcher's texts in its languages. Each language but English is a file
    /// &lt;English name&gt;.config in the language folder: LanguageName is the language's own name,
    /// every other key an English text with its translation.
    /// </summary>
    public class Translator
    {
        private const string English = "English";
        private readonly string Folder;
        private string LanguageCode = English;
        private Dictionary<string, string> Texts = new Dictionary<string, string>();

        /// <param name="folder">the language files' folder; null: English alone</param>
        public Translator(string folder)
        {
            Folder = folder;
        }

        /// <summary>
        /// English and each language of the folder, by their English names.
        /// </summary>
        public List<string> Languages
        {
            get
            {
                List<string> languages = new List<string>() { English };
                if (null != Folder && Directory.Exists(Folder))
                {
                    languages.AddRange(Directory.GetFiles(Folder, "*.config").Select(Path.GetFileNameWithoutExtension).OrderBy(name => name));
                }
                return languages;
            }
        }

        /// <summary>
        /// The current language, by its English name; an unknown one throws.
        /// </summary>
        public string Code
        {
            get { return LanguageCode; }
            set
            {
                if (!Languages.Contains(value))
                {
                    throw new ArgumentException("Unknown language " + value);
                }
                Texts = (value == English) ? new Dictionary<string, string>() : HirezConfigSettings.ReadSettings(LanguageFile(value));
                LanguageCode = value;
            }
        }

        /// <summary>
        /// The text in the current language, else the text itself.
        /// </summary>
        public string this[string text]
        {
            get
            {
                string translation;
                return Texts.TryGetValue(text, out translation) ? translation : text;
            }
        }

        /// <summary>
        /// The language's own name.
        /// </summary>
        public string GetTranslatedLanguageName(string englishName)
        {
            if (englishName == English || null == Folder || !File.Exists(LanguageFile(englishName)))
            {
                return englishName;
            }
            return HirezConfigSettings.ReadSetting(LanguageFile(englishName), "LanguageName") ?? englishName;
        }

        /// <summary>
        /// The English name of a language given by its own name, else "Unknown".
        /// </summary>
        public string GetLangaugeName(string ownName)
        {
            return Languages.FirstOrDefault(language => GetTranslatedLanguageName(language) == ownName) ?? "Unknown";
        }

        private string LanguageFile(string englishName)
        {
            return Path.Combine(Folder, englishName + ".config");
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Game.Data;
using Game.Editions;
using UnityEngine;

namespace Game.Services
{
    /// <summary>
    /// Reads the strings of the edition's language from Resources/Localization/&lt;code&gt;, one
    /// "key=text" a line. Texts may hold {key} parts, filled at each call from SetString and
    /// SetStringData values; an unknown key gives back the key itself.
    /// </summary>
    [DisallowMultipleComponent]
    public sealed class DefaultLocalizationServiceProvider : AComponent,
        ILocalizationServiceProvider
    {
        #region Fields

        /// <summary>
        /// The language EditionData starts with, used while no edition is loaded.
        /// </summary>
        private const string DEFAULT_LANGUAGE_CODE = "en-US";

        private const string STRINGS_FOLDER = "Localization/";

        private const char KEY_VALUE_SEPARATOR = '=';

        private CultureInfo m_culture;
        private Dictionary<string, Func<string>> m_strings;
        private readonly Dictionary<string, Func<string>> m_values = new Dictionary<string, Func<string>>();

        #endregion Fields

        #region Properties

        public IFormatProvider NumberFormatProvider
        {
            get { return Culture.NumberFormat; }
        }

        private CultureInfo Culture
        {
            get
            {
                if (m_culture == null)
                {
                    string languageCode = Edition.HasData ? Edition.Data.ForcedLanguageCode : null;
                    if (string.IsNullOrEmpty(languageCode))
                    {
                        languageCode = DEFAULT_LANGUAGE_CODE;
                    }

                    m_culture = CultureInfo.GetCultureInfo(languageCode);
                }

                return m_culture;
            }
        }

        /// <summary>
        /// Each text is parsed once into a function, so its {key} parts are read at call time.
        /// </summary>
        private Dictionary<string, Func<string>> Strings
        {
            get
            {
                if (m_strings == null)
                {
                    m_strings = new Dictionary<string, Func<string>>();

                    string path = STRINGS_FOLDER + Culture.Name;
                    var textAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));
                    if (textAsset == null)
                    {
                        Debug.LogError("No strings table at Resources/" + path + ".");
                        return m_strings;
                    }

                    var parser = new StringParser(this);
                    var reader = new StringReader(textAsset.text);
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        int separatorIndex = line.IndexOf(KEY_VALUE_SEPARATOR);
                        if (separatorIndex <= 0)
                        {
                            continue;
                        }

                        string text = line.Substring(separatorIndex + 1);
                        Func<string> stringFunc;
                        if (!parser.TryParse(text, out stringFunc))
                        {
                            stringFunc = () => text;
                        }

                        m_strings[line.Substring(0, separatorIndex)] = stringFunc;
                    }
                }

                return m_strings;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// A key set through SetString or SetStringData, such as "{level_number}", comes before
        /// the table. An unknown key is given back as it is, so a missing text shows its key.
        /// </summary>
        public string GetString(string _key)
        {
            Func<string> stringFunc;
            if (_key != null && (m_values.TryGetValue(_key, out stringFunc) || Strings.TryGetValue(_key, out stringFunc)))
            {
                return stringFunc();
            }

            return _key;
        }

        /// <summary>
        /// A null function removes the key.
        /// </summary>
        public void SetString(string _key, Func<string> _func)
        {
            if (_func == null)
            {
                m_values.Remove(_key);
            }
            else
            {
                m_values[_key] = _func;
            }
        }

        public void SetStringData(string _key, string _value)
        {
            SetString(_key, () => _value);
        }

        /// <summary>
        /// Takes the entry whose language is the one named by the language code (for "en-US",
        /// English), otherwise the default entry.
        /// </summary>
        public Sprite GetSprite(LocalizableSpritesContainer _sprites)
        {
            CultureInfo culture = Culture.IsNeutralCulture ? Culture : Culture.Parent;
            SystemLanguage language;
            LocalizableSprite[] languages = _sprites.Languages;
            if (languages != null && Enum.TryParse(culture.EnglishName, out language))
            {
                foreach (LocalizableSprite localizableSprite in languages)
                {
                    if (localizableSprite.Language == language)
                    {
                        return localizableSprite.Sprite;
                    }
                }
            }

            LocalizableSprite defaultSprite = _sprites.Default;
            return defaultSprite == null ? null : defaultSprite.Sprite;
        }

        #endregion Methods
    }
}

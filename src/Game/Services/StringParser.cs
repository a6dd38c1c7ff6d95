/*
 * Turns a text with {key} segments into a function that rebuilds the text on each call. Read walks
 * the text once, cutting it into literal segments and brace-delimited keys in a shared
 * StringBuilder, and collects one Func<string> per segment. TryParse then copies the list, clears
 * the scratch state and returns a function that joins the segments, asking the localization
 * provider for each key at call time. The builder and list are scratch state reused by every
 * parse.
 */
namespace Game.Services
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    public sealed class StringParser
    {
        #region Fields

        private const char KEY_OPEN_CHARACTER = '{';
        private const char KEY_CLOSE_CHARACTER = '}';

        private ILocalizationServiceProvider m_localizationServiceProvider;
        private StringBuilder m_stringBuilder;
        private List<Func<string>> m_stringFuncList;

        #endregion Fields

        #region Constructors

        public StringParser(ILocalizationServiceProvider localizationServiceProvider)
        {
            LocalizationServiceProvider = localizationServiceProvider;
        }

        #endregion Constructors

        #region Properties


        private ILocalizationServiceProvider LocalizationServiceProvider
        {
            get
            {
                return m_localizationServiceProvider;
            }
            set
            {
                m_localizationServiceProvider = value;
            }
        }

        private StringBuilder StringBuilder
        {
            get
            {
                if (m_stringBuilder == null)
                {
                    // Starts with room for 256 characters; longer segments make it grow.
                    m_stringBuilder = new StringBuilder(256);
                }

                return m_stringBuilder;
            }
        }

        private List<Func<string>> StringFuncList
        {
            get
            {
                if (m_stringFuncList == null)
                {
                    m_stringFuncList = new List<Func<string>>();
                }

                return m_stringFuncList;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// On success, the segment list is copied to an array before Reset clears it, since the
        /// returned function keeps only that array. Failure also resets, because Read can stop
        /// mid-text with segments half collected. Example: "Score: {pts}!" gives three segments:
        /// the literal "Score: ", the key "{pts}" and the literal "!".
        /// </summary>
        public bool TryParse(string _value, out Func<string> _stringFunc)
        {
            string value = _value;
            if (Read(value))
            {
                var stringFuncList = StringFuncList;
                var stringFuncArray = stringFuncList.ToArray();
                Reset();

                _stringFunc = () => GetString(stringFuncArray);
                return true;
            }

            Reset();

            _stringFunc = null;
            return false;
        }

        private void Reset()
        {
            var stringBulder = StringBuilder;
            var stringFuncList = StringFuncList;

            stringBulder.Length = 0;
            stringFuncList.Clear();
        }

        /// <summary>
        /// Rejects a second opening brace before the first one closes, a closing brace with no
        /// opening one, an empty key "{}" (the builder then holds only "{", length 1) and a key
        /// still open at the end. Null or empty text is accepted with no segments, so its function
        /// returns an empty string.
        /// </summary>
        private bool Read(string _value)
        {
            string text = _value;
            int length = string.IsNullOrEmpty(text) ? 0 : text.Length;
            if (length > 0)
            {
                var stringBuilder = StringBuilder;

                bool isOpenedKey = false;
                for (int i = 0; i < length; i++)
                {
                    char c = text[i];
                    switch (c)
                    {
                        case KEY_OPEN_CHARACTER:
                        {
                            if (isOpenedKey != false)
                            {
                                return false;
                            }

                            isOpenedKey = true;

                            // Flushes the literal text collected so far before the key starts, so
                            // the key's segment begins with the brace.
                            TryPopStringValue();

                            stringBuilder.Append(c);

                            break;
                        }
                        case KEY_CLOSE_CHARACTER:
                        {
                            if (isOpenedKey)
                            {
                                isOpenedKey = false;
                            }
                            else
                            {
                                return false;
                            }

                            if (stringBuilder.Length < 2)
                            {
                                return false;
                            }

                            stringBuilder.Append(c);

                            // The key is popped with both braces, so the localization provider is
                            // asked for "{pts}", not "pts".
                            TryPopStringKey();
                            break;
                        }
                        default:
                        {
                            stringBuilder.Append(c);
                            break;
                        }
                    }
                }

                if (isOpenedKey)
                {
                    return false;
                }

                // Flushes the literal text after the last key, or the whole text when it has no
                // keys.
                TryPopStringValue();

                return true;
            }

            return true;
        }

        private bool TryPopStringValue()
        {
            var stringBuilder = StringBuilder;
            var length = stringBuilder.Length;
            if (length > 0)
            {
                var stringValue = stringBuilder.ToString();
                var stringFuncList = StringFuncList;

                // Captures the finished string, so later reuse of the builder does not change this
                // segment.
                var stringFunc = new Func<string>(() => stringValue);
                
                stringBuilder.Length = 0;
                stringFuncList.Add(stringFunc);

                return true;
            }

            return false;
        }

        private bool TryPopStringKey()
        {
            var stringBuilder = StringBuilder;
            var length = stringBuilder.Length;
            if (length > 0)
            {
                var stringKey = stringBuilder.ToString();
                var stringFuncList = StringFuncList;

                // The lookup is deferred: GetString runs on every call of the parsed function, so
                // the text follows whatever the provider returns at that moment.
                var stringFunc = new Func<string>(() => LocalizationServiceProvider.GetString(stringKey));

                stringBuilder.Length = 0;
                stringFuncList.Add(stringFunc);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Calls each segment in order and concatenates the results; an empty array, which comes
        /// from empty input, gives string.Empty.
        /// </summary>
        private static string GetString(Func<string>[] _stringFuncArray)
        {
            var stringFuncArray = _stringFuncArray;
            var stringFuncLength = stringFuncArray.Length;
            if (stringFuncLength > 0)
            {
                var stringBulder = new StringBuilder();
                for (int i = 0; i < stringFuncLength; i++)
                {
                    var stringFunc = stringFuncArray[i];
                    var value = stringFunc();

                    stringBulder.Append(value);
                }

                return stringBulder.ToString();
            }

            return string.Empty;
        }

        #endregion Methods
    }
}

/*
 * Supplies localized text to XAML through a markup extension. Key, DefaultValue, Postfix and
 * ToUpper are set from markup or the two-argument constructor. When XAML evaluates the extension,
 * ProvideValue looks up the key, appends the postfix and optionally upper-cases the result.
 */
using System;
using System.Windows.Markup;
using Ac.Mui;

namespace Valreno.T4RDock.Mui
{
    public class TranslateExtension : MarkupExtension
    {
        string _key;
        string _defaultValue;

        /// <summary>
        /// Starts empty so that appending it changes nothing when Postfix is never set.
        /// </summary>
        string _postfix = "";

        public TranslateExtension()
        {
        }

        public TranslateExtension(string key, string defaultValue)
        {
            _key = key;
            _defaultValue = defaultValue;
        }

        [ConstructorArgument("key")]
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        [ConstructorArgument("postfix")]
        public string Postfix
        {
            get { return _postfix; }
            set { _postfix = value; }
        }

        [ConstructorArgument("defaultValue")]
        public string DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        public bool ToUpper { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Uses the overload with a fallback only when a default was supplied; for example, Key
            // "Save", DefaultValue "Save" and Postfix ":" yield the lookup result followed by ":".
            var translation = _defaultValue != null
                ? Localization.GetString(_key, _defaultValue) + _postfix
                : Localization.GetString(_key) + _postfix;

            if (ToUpper)
            {
                // Applied after the postfix is appended, so the postfix is upper-cased too, using
                // the current culture.
                translation = translation.ToUpper();
            }
            return translation;
        }
    }
}

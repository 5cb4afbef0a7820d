// Stand-in for the maker's AbLanguage library (no registry serves it): translations from the app's
// string resources (one language, English).
using System;
using System.Collections;
using System.Globalization;

namespace AbLanguage
{
    public class Language : Interface.ILanguage
    {
        private readonly IDictionary _strings;

        public Language(IDictionary strings)
        {
            _strings = strings;
        }

        public event Action<Model.LanguageMeta> LanguageChanged;

        public Model.LanguageMeta SelectedLanguage { get; } = new Model.LanguageMeta(new CultureInfo("en"));

        /// <summary>
        /// The text of the key; a missing key is returned as it is.
        /// </summary>
        public string GetTranslation(string key)
        {
            return _strings[key] as string ?? key;
        }
    }
}

namespace AbLanguage.Interface
{
    public interface ILanguage
    {
        string GetTranslation(string key);
    }
}

namespace AbLanguage.Model
{
    public class LanguageMeta
    {
        public LanguageMeta(CultureInfo cultureInfo)
        {
            CultureInfo = cultureInfo;
        }

        public CultureInfo CultureInfo { get; }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using AbLanguage.Interface;


namespace AntiRansomware.Helper
{
    public static class LanguageExtensions
    {
        /// <summary>
        /// The key is "{prefix}.{value}.Description", the prefix by default "AntiRansomware.Dialogs".
        /// For a Flags enum with no translation, each set flag is translated under its own key and
        /// the results are joined with the separator. A zero-valued member counts as set, and
        /// duplicate texts collapse. A blank result is returned as null.
        /// </summary>
        public static string GetEnumTranslation(this ILanguage language, Enum value, string prefix = null, string separator = ", ")
        {
            var type = value.GetType();
            prefix = prefix ?? "AntiRansomware.Dialogs";
            
            var translation = language.GetSingleEnumTranslation(value, prefix);
            if (String.IsNullOrWhiteSpace(translation) && type.IsDefined(typeof(FlagsAttribute), false))
            {
                var translations = new HashSet<string>();
                foreach (var single in type.GetEnumValues().Cast<Enum>().Where((e) => value.HasFlag(e)))
                    translations.Add(language.GetSingleEnumTranslation(single, prefix));
                translation = String.Join(separator, translations);
            }
            
            return String.IsNullOrWhiteSpace(translation) ? null : translation;
        }
        
        private static string GetSingleEnumTranslation(
            this ILanguage language,
            Enum value,
            String prefix
        )
        {
	        return language.GetTranslation($"{prefix}.{value}.Description");
        }
    }
}

using System;
using System.Windows;

namespace WpfApp1.helpers
{
    /// <summary>
    /// Puts the strings of one language (Lang/&lt;code&gt;.xaml) into the application's resources.
    /// </summary>
    public static class LanguageManager
    {
        public static event Action LanguageChanged;

        private static ResourceDictionary _current;

        /// <summary>
        /// Takes a language code such as "ru", or a culture name such as "en-EN" by its language part.
        /// </summary>
        public static void SwitchLanguage(string code)
        {
            string language = code.Split('-')[0].ToLowerInvariant();
            var dictionary = new ResourceDictionary
            {
                Source = new Uri($"pack://application:,,,/Lang/{language}.xaml")
            };
            var dictionaries = Application.Current.Resources.MergedDictionaries;
            if (_current != null)
            {
                dictionaries.Remove(_current);
            }
            dictionaries.Add(dictionary);
            _current = dictionary;
            LanguageChanged?.Invoke();
        }
    }
}

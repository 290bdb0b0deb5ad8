// Stand-in for I2 Localization's I2.Loc.LocalizationManager: terms per language loaded from a JSON data file
// ({ "languages": [...], "terms": { "Term": [text per language] } }) given by LoadData.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace I2.Loc
{
    public delegate void OnLocalizeCallback();

    public static class LocalizationManager
    {
        private static List<string> _languages;
        private static Dictionary<string, string[]> _terms;
        private static string _currentLanguage;

        public static event OnLocalizeCallback OnLocalizeEvent;

        // The first language of the data until another known one is chosen; an unknown name is ignored.
        public static string CurrentLanguage
        {
            get
            {
                EnsureLoaded();
                return _currentLanguage;
            }
            set
            {
                if (HasLanguage(value) && value != _currentLanguage)
                {
                    _currentLanguage = value;
                    OnLocalizeEvent?.Invoke();
                }
            }
        }

        // Stand-in loader: replaces all languages and terms with those of the file; keeps the current language if the file has it.
        public static void LoadData(string path)
        {
            var data = JsonConvert.DeserializeObject<LocalizationData>(File.ReadAllText(path));
            _languages = data.languages ?? new List<string>();
            _terms = data.terms ?? new Dictionary<string, string[]>();
            var language = _languages.Contains(_currentLanguage) ? _currentLanguage : _languages.Count > 0 ? _languages[0] : null;
            var changed = language != _currentLanguage;
            _currentLanguage = language;
            if (changed)
            {
                OnLocalizeEvent?.Invoke();
            }
        }

        public static string GetTranslation(string term)
        {
            return TryGetTranslation(term, out var translation) ? translation : null;
        }

        public static bool TryGetTranslation(string term, out string translation)
        {
            EnsureLoaded();
            translation = null;
            var index = _languages.IndexOf(_currentLanguage);
            if (term != null && index >= 0 && _terms.TryGetValue(term, out var texts) && index < texts.Length)
            {
                translation = texts[index];
            }
            return !string.IsNullOrEmpty(translation);
        }

        public static List<string> GetAllLanguages()
        {
            EnsureLoaded();
            return new List<string>(_languages);
        }

        public static bool HasLanguage(string language)
        {
            EnsureLoaded();
            return language != null && _languages.Contains(language);
        }

        private static void EnsureLoaded()
        {
            if (_languages != null)
            {
                return;
            }
            _languages = new List<string>();
            _terms = new Dictionary<string, string[]>();
        }

        private class LocalizationData
        {
            public List<string> languages;
            public Dictionary<string, string[]> terms;
        }
    }
}

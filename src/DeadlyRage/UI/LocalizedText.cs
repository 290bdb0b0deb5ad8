/*
 * Fills a TextContainer with the translation of a term chosen with I2's TermsPopup, using an
 * ILocalizationManager taken from Context.Instance in Awake. It localizes again when the manager
 * raises OnLocalizeEvent and when the object is enabled. Unless forced, a pass is skipped when the
 * language has not changed since the last pass. A missing translation falls back to the term
 * itself, and in play mode "{[name]}" placeholders are filled from the serialized key/value list.
 * Assigning Text writes raw text and sets the term to "-", which later passes treat as no term.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.Serialization;
using System.Text.RegularExpressions;

namespace TorvaRio.DeadlyRage.UI
{
    public class LocalizedText : TextContainer
    {
        [FormerlySerializedAs("term")] [TermsPopup] [SerializeField]
        private string _term;
        [FormerlySerializedAs("textParams")] [SerializeField]
        private List<StringStringEntry> _textParams;

        /// <summary>
        /// Language of the last pass that got past the early checks. It is recorded even when the
        /// term is empty or "-".
        /// </summary>
        private string _lastLocalizedLanguage;
        
        private ILocalizationManager _localizationManager;

        public string Term
        {
            get => _term;
            set
            {
                // Assigning the same term does nothing. A new term forces a pass, even on an
                // inactive object.
                if (_term == value) return;
                
                _term = value;
                OnLocalize(true);
            }
        }

        /// <summary>
        /// Применить не локализованный текст.
        /// </summary>
        public override string Text
        {
            set
            {
                // "-" marks raw text, so later OnLocalize passes stop before overwriting it.
                if (_term != "-")
                {
                    _term = "-";
                }
                SetText(value);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            
            Load(Context.Instance);
        }

        private void Load(Context context)
        {
            _localizationManager = context.Get<ILocalizationManager>();
            OnLocalize(false);
            // Subscribes after the first pass, and OnDestroy removes the handler again.
            _localizationManager.OnLocalizeEvent += OnLocalizeCallback;
        }
        
        private void OnDestroy()
        {
            if (_localizationManager != null)
            {
                _localizationManager.OnLocalizeEvent -= OnLocalizeCallback;
            }
        }
        
        private void OnEnable()
        {
            // The callback skips inactive objects, so a language change made while this was
            // disabled is applied here. With an unchanged language the call returns early.
            OnLocalize(false);
        }

        public void OnLocalizeCallback()
        {
            OnLocalize(false);
        }
        
        /// <summary>
        /// Локализовать.
        /// </summary>
        /// <param name="force">True – вызвать локализация принудительно.</param>
        public void OnLocalize(bool force = false)
        {
            if (!force)
            {
                // Unless forced, disabled or inactive objects are skipped; OnEnable catches up
                // later.
                if (!enabled || gameObject == null || !gameObject.activeInHierarchy) return;
            }
            
            // An empty current language stops the pass before anything is recorded, so the next
            // call tries again.
            if (string.IsNullOrEmpty(_localizationManager.CurrentLanguage)) return;
            if (!force && _lastLocalizedLanguage == _localizationManager.CurrentLanguage) return;

            // This is recorded before the term check, so a term set later only shows through a
            // forced pass such as the Term setter.
            _lastLocalizedLanguage = _localizationManager.CurrentLanguage;

            if (string.IsNullOrEmpty(_term) || _term == "-") return;
            
            // Without a translation, the term text itself is displayed.
            if (!_localizationManager.TryGetTranslation(_term, out var translation))
            {
                translation = _term;
            }

            // Placeholders are filled only at runtime. In the editor the raw "{[name]}" markers
            // stay visible.
            if (Application.isPlaying)
            {
                ApplyLocalizationParams(ref translation);
            }
            
            SetText(translation);
        }
        
        /// <summary>
        /// Вставить параметры в перевод.
        /// </summary>
        /// <param name="translation">Перевод.</param>
        private void ApplyLocalizationParams(ref string translation)
        {
            // The lazy pattern captures the name between "{[" and "]}", and the last group is that
            // capture. For example, "Deal {[value]} damage" with value set to "5" becomes "Deal 5
            // damage". Replace changes every copy of the same marker, and a marker with no
            // matching entry is left as it is.
            if (translation == null) return;
            
            var rgx = new Regex(@"{\[(.*?)\]}");
            var matches = rgx.Matches(translation);
            
            for (int i = 0, imax = matches.Count; i < imax; ++i)
            {
                var match = matches[i];
                string paramName = match.Groups[match.Groups.Count - 1].Value;
                string paramValue = GetParameterValue(paramName);

                if (paramValue != null)
                {
                    translation = translation.Replace(match.Value, paramValue);
                }
            }
        }

        /// <summary>
        /// Получить значение параметра локализации.
        /// </summary>
        /// <param name="paramName">Имя параметра без "{[]}"</param>
        /// <returns>Значение параметра.</returns>
        public string GetParameterValue(string paramName)
        {
            // Linear search that returns the first entry with that key, or null when there is none
            // or the list is null.
            if (_textParams != null)
            {
                for (int i = 0, imax = _textParams.Count; i < imax; ++i)
                {
                    if (_textParams[i].key == paramName)
                    {
                        return _textParams[i].value;
                    }
                }
            }
            return null;
        }

        public void SetParameterValue(string paramKey, float paramValue, bool localize = false)
        {
            // Formatted with float.ToString in the current culture.
            SetParameterValue(paramKey, paramValue.ToString(), localize);
        }

        public void SetParameterValue(string paramKey, int paramValue, bool localize = false)
        {
            SetParameterValue(paramKey, paramValue.ToString(), localize);
        }
        
        /// <summary>
        /// Needs a non-null _textParams, unlike GetParameterValue. Only the first entry with the
        /// key is updated, and a new entry is appended when none exists. Without localize, the text
        /// changes only on the next forced pass or language change.
        /// </summary>
        public void SetParameterValue(string paramKey, string paramValue, bool localize = false)
        {
            bool found = false;
            for (int i = 0, imax = _textParams.Count; i < imax; ++i)
            {
                if (_textParams[i].key == paramKey)
                {
                    // The entry is read, changed and written back, which stores the update whether
                    // the entry type is a struct or a class.
                    var entry = _textParams[i];
                    entry.value = paramValue;
                    _textParams[i] = entry;

                    found = true;
                    break;
                }
            }

            if (!found)
            {
                _textParams.Add(new StringStringEntry()
                {
                    key = paramKey,
                    value = paramValue
                });
            }

            if (localize)
            {
                OnLocalize(true);
            }
        }
    }
}

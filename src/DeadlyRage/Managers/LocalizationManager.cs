/*
 * Wraps the I2 Localization static manager. It forwards I2's localize event while loaded, looks up
 * display names for language ids in the serialized list, and stores the chosen language in player
 * progress.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine.Serialization;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Managers
{
	public class LocalizationManager : Manager<ILocalizationManager>, ILocalizationManager
	{
		public string CurrentLanguage => I2.Loc.LocalizationManager.CurrentLanguage;

		public event Action OnLocalizeEvent;

		[FormerlySerializedAs("languages"), SerializeField]
		private LanguageData[] _languages;

		private IProgressManager _progress;

		protected override void OnLoad(Context context)
		{
			_progress = context.Get<IProgressManager>();
			// Paired with the removal in OnUnload so the static event stops calling this manager
			// after it unloads.
			I2.Loc.LocalizationManager.OnLocalizeEvent += I2OnLocalizeEvent;
		}

		protected override void OnUnload(Context context)
		{
			I2.Loc.LocalizationManager.OnLocalizeEvent -= I2OnLocalizeEvent;
		}

		private void I2OnLocalizeEvent()
		{
			OnLocalizeEvent?.Invoke();
		}

		public string GetTranslation(string term)
		{
			return I2.Loc.LocalizationManager.GetTranslation(term);
		}

		public bool TryGetTranslation(string term, out string translation)
		{
			return I2.Loc.LocalizationManager.TryGetTranslation(term, out translation);
		}

		public List<string> GetAllLanguages()
		{
			return I2.Loc.LocalizationManager.GetAllLanguages();
		}

		public string[] GetAllLanguagesName()
		{
			List<string> allLanguages = GetAllLanguages();
			string[] allLanguagesName = new string[allLanguages.Count];
			// Names keep the order of I2's language list; a language missing from _languages
			// throws through GetLanguageData.
			for (int ind = 0; ind < allLanguages.Count; ind++)
			{
				allLanguagesName[ind] = GetLanguageData(allLanguages[ind]).name;
			}
			return allLanguagesName;
		}

		LanguageData GetLanguageData(string id)
		{
			foreach (LanguageData languageData in _languages)
			{
				if (languageData.id == id)
				{
					return languageData;
				}
			}
			throw new Exception($"Language {id} not found.");
		}

		public void ChangeLanguage(string name)
		{
			// An empty name saves the current language instead, so progress always receives a
			// value.
			if(string.IsNullOrEmpty(name))
			{
				name = I2.Loc.LocalizationManager.CurrentLanguage;
			}
			// The name is saved even when I2 has no such language; only the switch is skipped
			// then.
			_progress.Language = name;
			if (I2.Loc.LocalizationManager.HasLanguage(name))
			{
				I2.Loc.LocalizationManager.CurrentLanguage = name;
			}
		}

        
    }
}

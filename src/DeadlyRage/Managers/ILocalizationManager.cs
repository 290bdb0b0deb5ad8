/*
 * Translates terms such as the assets' NameKey strings, and lists and switches languages.
 */
using System;
using System.Collections.Generic;

namespace TorvaRio.DeadlyRage
{
	public interface ILocalizationManager
	{
		string CurrentLanguage { get; }
		event Action OnLocalizeEvent;
		string GetTranslation(string term);
		/// <summary>
		/// Tells whether the term has a translation.
		/// </summary>
		bool TryGetTranslation(string term, out string translation);
		List<string> GetAllLanguages();
		string[] GetAllLanguagesName();
		void ChangeLanguage(string name);
	}
}

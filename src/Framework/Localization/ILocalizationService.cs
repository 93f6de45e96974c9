using System;
using System.Globalization;

namespace Pelsara.Framework.Localization {

	/// <summary>
	/// The tasks and events concerning localization.
	/// </summary>
	public interface ILocalizationService {

		/// <summary>
		/// Event called after localization is changed.
		/// </summary>
		event Action<ILocalizationService> OnLanguageChangeEvent;

		/// <summary>
		/// Sets the language for localization, then it reinitializes the localization system.
		/// </summary>
		/// <param name="language">Langauge. Used as keys while loading localization files.</param>
		void SetLanguage(string language);

		/// <summary>
		/// Checks whether the current localization file contains seperator keys.
		/// If the keys are missing, localization system is not initialized.
		/// </summary>
		/// <returns> Returns true is the current settings are valid, otherwise it returns false.</returns>
		bool IsCurrentLanguageValid();

		/// <summary>
		/// Returns the current localization language.
		/// </summary>
		/// <returns>Current language.</returns>
		string GetLanguage();

		/// <summary>
		/// Returns the string for the provided key and current language.
		/// </summary>
		/// <param name="key">Key of the translation.</param>
		/// <param name="defaultValue">The default value if not found.</param>
		/// <returns>The translation string.</returns>
		string GetString(string key, string defaultValue = null);

		/// <summary>
		/// Returns the locaized string for the given number.
		/// </summary>
		/// <param name="number">The integer to be localized.</param>
		/// <returns>Localized number.</returns>
		string LocalizeNumber(int number);

		/// <summary>
		/// Returns culture info associated with currently selected language.
		/// </summary>
		/// <returns>The culture info.</returns>
		CultureInfo GetCultureInfo();
	}
}

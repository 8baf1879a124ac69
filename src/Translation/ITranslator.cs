/*
 * Contract every translator keeps: the current language's title and culture, a registry of
 * language files and a word dictionary read by key, and calls to register, remove and load
 * languages, beside platform and language-format enums.
 */
using UnityEngine;


namespace Translation {
	public enum EPlatform {
		DESKTOP,
		ANDROID,
		WEBPLAYER
	}

	public enum ELangFormat {
		Xml,
		Csv
	}

	/// <summary>
	/// Interface that specify what all translators must have.
	/// </summary>
	public interface ITranslator {
		string LangTitle { get; set; }

		string LangCulture { get; set; }

		Dict Languages { get; set; }

		Dict Words { get; set; }
		
		string ContextLanguage { get; }

		string this [string name] { get; }
		
		void AddLanguageReference (string code, string filename);

		void RemoveLanguageReference (string code);
		
		void LoadDictionary (string code);

		string[] GetAvailableLanguages ();
	}
}

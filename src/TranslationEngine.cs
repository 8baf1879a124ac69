using System;
using System.IO;
using Translation;

/// <summary>
/// The game's texts in the device's language. Language is the culture code of the device when the
/// game knows it (same code, else the same language under another country), otherwise en-US. The
/// words come from Languages/&lt;code&gt;.csv beside the game, and from the English file for a
/// language that ships no file or a word its file lacks.
/// </summary>
public class TranslationEngine {
	private static readonly string[] KnownLanguages = { "en-US", "es-ES", "ca-ES", "ja-JP", "fr-FR", "ru-RU", "it-IT", "pt-BR", "de-DE", "zh-CN" };

	private static TranslationEngine instance;

	public static TranslationEngine Instance {
		get {
			if (instance == null) {
				instance = new TranslationEngine ();
			}
			return instance;
		}
	}

	public Translator Trans { get; private set; }

	public string Language { get; private set; }

	private TranslationEngine () {
		Trans = new Translator (Path.Combine (AppContext.BaseDirectory, "Languages"));
		Language = PickLanguage (Trans.ContextLanguage);
		Trans.LoadDictionary (Language);
	}

	/// <summary>
	/// The known language for a culture code: "es-ES" gives es-ES, "es-MX" gives es-ES, "sv-SE"
	/// or "" gives en-US.
	/// </summary>
	private static string PickLanguage (string culture) {
		culture = culture ?? string.Empty;
		foreach (string known in KnownLanguages) {
			if (string.Equals (known, culture, StringComparison.OrdinalIgnoreCase)) {
				return known;
			}
		}
		string language = culture.Split ('-')[0];
		foreach (string known in KnownLanguages) {
			if (language.Length > 0 && known.StartsWith (language + "-", StringComparison.OrdinalIgnoreCase)) {
				return known;
			}
		}
		return Translator.FallbackCulture;
	}
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace Translation {
	/// <summary>
	/// Reads the language files of one folder. Each file is named after its culture code
	/// (en-US.csv) and holds one "key,value" line a word; a field holding a comma, a quote or a
	/// line break is written between double quotes, with a quote doubled inside.
	/// </summary>
	public class Translator : ITranslator {
		public const string FallbackCulture = "en-US";

		public string LangTitle { get; set; }

		public string LangCulture { get; set; }

		public Dict Languages { get; set; }

		public Dict Words { get; set; }

		/// <summary>
		/// The device's language, as a culture code.
		/// </summary>
		public string ContextLanguage {
			get { return CultureInfo.CurrentUICulture.Name; }
		}

		public Translator (string folder) {
			Languages = new Dict ();
			Words = new Dict ();
			if (!Directory.Exists (folder)) {
				Debug.LogError ("Language folder not found: " + folder);
				return;
			}
			string[] files = Directory.GetFiles (folder, "*.csv");
			Array.Sort (files, StringComparer.Ordinal);
			foreach (string file in files) {
				AddLanguageReference (Path.GetFileNameWithoutExtension (file), file);
			}
		}

		/// <summary>
		/// The word for a key; a key no file holds is given back as it is.
		/// </summary>
		public string this [string name] {
			get {
				string word;
				return name != null && Words.TryGetValue (name, out word) ? word : name;
			}
		}

		public void AddLanguageReference (string code, string filename) {
			Languages[code] = filename;
		}

		public void RemoveLanguageReference (string code) {
			Languages.Remove (code);
		}

		/// <summary>
		/// Loads the words of a language over those of the fallback language, so a word its file
		/// lacks (or a language with no file) reads in English.
		/// </summary>
		public void LoadDictionary (string code) {
			Dict words = new Dict ();
			if (code != FallbackCulture && Languages.ContainsKey (FallbackCulture)) {
				ReadFile (Languages[FallbackCulture], words);
			}
			if (Languages.ContainsKey (code)) {
				ReadFile (Languages[code], words);
			}
			Words = words;
			LangCulture = code;
			try {
				LangTitle = CultureInfo.GetCultureInfo (code).NativeName;
			} catch (CultureNotFoundException) {
				LangTitle = code;
			}
		}

		public string[] GetAvailableLanguages () {
			string[] codes = new string[Languages.Count];
			Languages.Keys.CopyTo (codes, 0);
			return codes;
		}

		private static void ReadFile (string path, Dict words) {
			string text = File.ReadAllText (path, Encoding.UTF8);
			List<string> fields = new List<string> ();
			StringBuilder field = new StringBuilder ();
			bool quoted = false;
			for (int i = 0; i <= text.Length; i++) {
				char c = i < text.Length ? text[i] : '\n';
				if (quoted && i < text.Length) {
					if (c != '"') {
						field.Append (c);
					} else if (i + 1 < text.Length && text[i + 1] == '"') {
						field.Append ('"');
						i++;
					} else {
						quoted = false;
					}
				} else if (c == '"') {
					quoted = true;
				} else if (c == ',') {
					fields.Add (field.ToString ());
					field.Clear ();
				} else if (c == '\n' || c == '\r') {
					fields.Add (field.ToString ());
					field.Clear ();
					if (fields.Count >= 2 && fields[0].Trim ().Length > 0) {
						words[fields[0].Trim ()] = fields[1];
					}
					fields.Clear ();
				} else {
					field.Append (c);
				}
			}
		}
	}
}

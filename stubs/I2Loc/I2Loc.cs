// Stand-in for I2 Localization (I2.Loc): a working replacement reading the plain terms file
// Resources/I2Terms.txt (copied from src/Resources) with one `Term=English text` line per term.
// Every offered language falls back to the English text; switching the current language is real.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		public const string TermsFile = "I2Terms.txt";

		/// <summary>
		/// This stub fixes the offered languages to these three, with index 0, English, as the
		/// starting language. Real I2 Localization takes its languages from its language source
		/// assets.
		/// </summary>
		static readonly string[,] languages = {
			{ "English", "en" }, { "Chinese (Traditional)", "zh-TW" }, { "Chinese (Simplified)", "zh-CN" }
		};
		static Dictionary<string, string> terms;
		static int current;

		public static string CurrentLanguage {
			get { return languages[current, 0]; }
			set { Select(value); }
		}

		public static string CurrentLanguageCode {
			get { return languages[current, 1]; }
			set { Select(value); }
		}

		public static string GetLanguageCode(string language)
		{
			int index = IndexOf(language);
			return index < 0 ? string.Empty : languages[index, 1];
		}

		public static bool HasLanguage(string language)
		{
			return IndexOf(language) >= 0;
		}

		// A term missing from the file reads as the term itself.
		public static string GetTermTranslation(string term)
		{
			if (terms == null) terms = Load();
			string text;
			return term != null && terms.TryGetValue(term, out text) ? text : term;
		}

		static void Select(string language)
		{
			int index = IndexOf(language);
			if (index >= 0) current = index;
		}

		static int IndexOf(string language)
		{
			for (int i = 0; i < languages.GetLength(0); i++) {
				if (language == languages[i, 0] || language == languages[i, 1]) return i;
			}
			return -1;
		}

		static Dictionary<string, string> Load()
		{
			var result = new Dictionary<string, string>();
			string path = Path.Combine(AppContext.BaseDirectory, "Resources", TermsFile);
			if (!File.Exists(path)) return result;
			foreach (string line in File.ReadAllLines(path)) {
				int split = line.IndexOf('=');
				if (split > 0 && !line.StartsWith("#")) result[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
			}
			return result;
		}
	}

	public static class ScriptLocalization
	{
		public static string Get(string term)
		{
			return LocalizationManager.GetTermTranslation(term);
		}

		/// <summary>
		/// This stub ignores fixForRTL. I2 uses it to fix right-to-left text, and none of these
		/// three languages is right-to-left.
		/// </summary>
		public static string Get(string term, bool fixForRTL)
		{
			return LocalizationManager.GetTermTranslation(term);
		}

		public static class Map
		{
			public static string Wild {
				get { return Get("Map/Wild"); }
			}
		}
	}

	public class SetLanguage : MonoBehaviour
	{
		public string _Language;

		public void ApplyLanguage()
		{
			if (LocalizationManager.HasLanguage(_Language)) LocalizationManager.CurrentLanguage = _Language;
		}
	}
}

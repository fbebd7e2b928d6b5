// Stand-in for I2 Localization's LocalizationManager: answers a term from the terms the game ships (Resources/I2Languages.json), else the term itself.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		// language -> term -> translation, read once from Resources/I2Languages.json in the game's
		// output: { "English": { "term": "text", ... }, ... }. No file: no terms.
		static Dictionary<string, Dictionary<string, string>> s_Languages;
		static string s_Current;

		static Dictionary<string, Dictionary<string, string>> Languages
		{
			get
			{
				if (s_Languages == null)
				{
					s_Languages = new Dictionary<string, Dictionary<string, string>>();
					var file = Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.json");
					if (File.Exists(file))
					{
						try
						{
							var read = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(file));
							if (read != null)
								s_Languages = read;
						}
						catch (Exception e)
						{
							Debug.LogError("I2Languages.json: " + e.Message);
						}
					}
				}
				return s_Languages;
			}
		}

		// The language terms are answered in: the first the file lists unless set.
		public static string CurrentLanguage
		{
			get
			{
				if (s_Current == null)
					foreach (var lang in Languages.Keys)
					{
						s_Current = lang;
						break;
					}
				return s_Current;
			}
			set { s_Current = value; }
		}

		// The right-to-left and parameter options change nothing for the languages shipped here.
		public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
		{
			if (Term == null)
				return null;
			var lang = overrideLanguage ?? CurrentLanguage;
			Dictionary<string, string> terms;
			string text;
			if (lang != null && Languages.TryGetValue(lang, out terms) && terms != null && terms.TryGetValue(Term, out text) && text != null)
				return text;
			return Term;
		}
	}
}

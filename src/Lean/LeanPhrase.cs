using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
	/// <summary>This contains a translation catalog of phrases and the translations to the languages.</summary>
	[System.Serializable]
	public class LeanPhrase
	{
		public string Name;

		/// <summary>This stores all translations of this Phrase.</summary>
		public List<LeanTranslation> Translations = new List<LeanTranslation>();

		/// <summary>Find a translation within this phrase.</summary>
		public LeanTranslation FindTranslation(string language)
		{
			// Exact, case-sensitive match; returns the first entry, or null when none matches.
			return Translations.Find(t => t.Language == language);
		}

		/// <summary>This method returns the translation for the specified language, found within this phrase. If none is found, it will create one.</summary>
		public LeanTranslation AddTranslation(string language)
		{
			var translation = FindTranslation(language);

			// Adds only when missing, so this method never makes a second entry for one language.
			if (translation == null)
			{
				translation        = new LeanTranslation();
				translation.Language = language;
				Translations.Add(translation);
			}

			return translation;
		}	
	}
}

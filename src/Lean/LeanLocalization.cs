using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Lean
{
	/// <summary>Holds the phrases: the texts from Resources/Phrases (a column a language), and the ones set in the scene.</summary>
	public class LeanLocalization : MonoBehaviour
	{
		/// <summary>Phrases set in the scene, such as sprites or clips for each language.</summary>
		public List<LeanPhrase> Phrases = new List<LeanPhrase>();

		internal static readonly List<LeanLocalizedBehaviour> LocalizedBehaviours = new List<LeanLocalizedBehaviour>();

		private static List<LeanPhrase> textPhrases;

		private static string currentLanguage;

		/// <summary>Setting it updates every enabled localized component.</summary>
		public static string CurrentLanguage
		{
			get
			{
				return currentLanguage;
			}
			set
			{
				currentLanguage = value;

				foreach (var behaviour in LocalizedBehaviours.ToList())
				{
					behaviour.UpdateLocalization();
				}
			}
		}

		public static LeanTranslation GetTranslation(string phraseName)
		{
			var phrase = FindObjectsOfType<LeanLocalization>().SelectMany(l => l.Phrases).Concat(TextPhrases).FirstOrDefault(p => p.Name == phraseName);

			return phrase != null ? phrase.FindTranslation(currentLanguage) : null;
		}

		/// <summary>The phrase's text in the current language, or null.</summary>
		public static string GetTranslationText(string phraseName)
		{
			var translation = GetTranslation(phraseName);

			return translation != null ? translation.Text : null;
		}

		private static List<LeanPhrase> TextPhrases
		{
			get
			{
				if (textPhrases == null)
				{
					textPhrases = new List<LeanPhrase>();

					var asset = Resources.Load<TextAsset>("Phrases");
					var lines = asset != null ? asset.text.Replace("\r", "").Split('\n') : new string[0];
					var languages = lines.Length > 0 ? lines[0].Split('\t') : new string[0];

					foreach (var line in lines.Skip(1).Where(l => l.Trim().Length > 0))
					{
						var columns = line.Split('\t');
						var phrase = new LeanPhrase { Name = columns[0] };

						for (var i = 1; i < columns.Length && i < languages.Length; i++)
						{
							phrase.AddTranslation(languages[i]).Text = columns[i];
						}

						textPhrases.Add(phrase);
					}
				}

				return textPhrases;
			}
		}
	}
}

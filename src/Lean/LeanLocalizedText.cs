using UnityEngine;
using UnityEngine.UI;

namespace Lean
{
	/// <summary>This script will modify the current text <b>text</b> when the language changes.</summary>
	[ExecuteInEditMode]
	[RequireComponent(typeof(Text))]
	[AddComponentMenu("Lean/Localized Text")]
	public class LeanLocalizedText : LeanLocalizedBehaviour
	{
		/// <summary>If the translation for the current language cannot be found, should a fall back Text be used?</summary>
		public bool AllowFallback;

		/// <summary>If the translation for the current language cannot be found, then this text will be used.</summary>
		public string FallbackText;

		public override void UpdateTranslation(LeanTranslation translation)
		{
			var text = GetComponent<Text>();

			// With no translation and AllowFallback off, the existing text stays.
			if (translation != null)
			{
				// Only Text is used; the translation's Object field is ignored here.
				text.text = translation.Text;
			}
			else if (AllowFallback)
			{
				text.text = FallbackText;
			}
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

namespace Lean
{
	/// <summary>This script will modify the current image <b>sprite</b> when the language changes.</summary>
	[ExecuteInEditMode]
	[RequireComponent(typeof(Image))]
	[AddComponentMenu("Lean/Localized Image")]
	public class LeanLocalizedImage : LeanLocalizedBehaviour
	{
		/// <summary>If the translation for the current language cannot be found, should a fall back Sprite be used?</summary>
		public bool AllowFallback;

		/// <summary>If the translation for the current language cannot be found, then this Sprite will be used.</summary>
		public Sprite FallbackSprite;

		public override void UpdateTranslation(LeanTranslation translation)
		{
			var image = GetComponent<Image>();

			// With no translation and AllowFallback off, the current sprite stays.
			if (translation != null)
			{
				// If Object is not a Sprite, the cast gives null and the image loses its sprite.
				image.sprite = translation.Object as Sprite;
			}
			else if (AllowFallback)
			{
				image.sprite = FallbackSprite;
			}
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

namespace Lean
{
	/// <summary>This script will modify the current sprite-render <b>sprite</b> when the language changes.</summary>
	[ExecuteInEditMode]
	[RequireComponent(typeof(SpriteRenderer))]
	[AddComponentMenu("Lean/Localized Sprite Renderer")]
	public class LeanLocalizedSpriteRenderer : LeanLocalizedBehaviour
	{
		/// <summary>If the translation for the current language cannot be found, should a fall back Sprite be used?</summary>
		public bool AllowFallback;

		/// <summary>If the translation for the current language cannot be found, then this Sprite will be used.</summary>
		public Sprite FallbackSprite;

		public override void UpdateTranslation(LeanTranslation translation)
		{
			var spriteRenderer = GetComponent<SpriteRenderer>();

			// With no translation and AllowFallback off, the renderer keeps its current sprite.
			if (translation != null)
			{
				// If Object is not a Sprite, the cast gives null and nothing is drawn.
				spriteRenderer.sprite = translation.Object as Sprite;
			}
			else if (AllowFallback)
			{
				spriteRenderer.sprite = FallbackSprite;
			}
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

namespace Lean
{
	/// <summary>This script will modify the current audio <b>clip</b> when the language changes.</summary>
	[ExecuteInEditMode]
	[RequireComponent(typeof(AudioSource))]
	[AddComponentMenu("Lean/Localized Audio Source")]
	public class LeanLocalizedAudioSource : LeanLocalizedBehaviour
	{
		/// <summary>If the translation for the current language cannot be found, should a fall back AudioClip be used?</summary>
		public bool AllowFallback;

		/// <summary>If the translation for the current language cannot be found, then this AudioClip will be used.</summary>
		public AudioClip FallbackAudioClip;

		public override void UpdateTranslation(LeanTranslation translation)
		{
			var audioSource = GetComponent<AudioSource>();

			// With no translation and AllowFallback off, the current clip is left as it is.
			if (translation != null)
			{
				// If Object is not an AudioClip, the cast gives null and the clip is cleared.
				audioSource.clip = translation.Object as AudioClip;
			}
			else if (AllowFallback)
			{
				audioSource.clip = FallbackAudioClip;
			}
		}
	}
}

using UnityEngine;

namespace Lean
{
	/// <summary>This stores the translation of a phrase for one language.</summary>
	[System.Serializable]
	public class LeanTranslation
	{
		public string Language;

		public string Text;

		/// <summary>
		/// Non-text asset read by the localized audio, image and sprite components.
		/// </summary>
		public Object Object;
	}
}

using UnityEngine;

namespace Lean
{
	/// <summary>The base of the localized components: each enabled one updates when the language changes.</summary>
	public abstract class LeanLocalizedBehaviour : MonoBehaviour
	{
		[LeanPhraseName]
		public string PhraseName;

		/// <summary>Passes the phrase's translation for the current language, or null when there is none.</summary>
		public void UpdateLocalization()
		{
			UpdateTranslation(LeanLocalization.GetTranslation(PhraseName));
		}

		public abstract void UpdateTranslation(LeanTranslation translation);

		protected virtual void OnEnable()
		{
			LeanLocalization.LocalizedBehaviours.Add(this);
			UpdateLocalization();
		}

		protected virtual void OnDisable()
		{
			LeanLocalization.LocalizedBehaviours.Remove(this);
		}
	}
}

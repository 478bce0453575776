using UnityEngine;

namespace Lean
{
	/// <summary>This attribute allows you to choose a specific phrase.</summary>
	public class LeanPhraseNameAttribute : PropertyAttribute
	{
	}
}

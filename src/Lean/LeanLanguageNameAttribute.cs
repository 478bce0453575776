using UnityEngine;

namespace Lean
{
	/// <summary>This attribute allows you to choose a specific language.</summary>
	public class LeanLanguageNameAttribute : PropertyAttribute
	{
	}
}

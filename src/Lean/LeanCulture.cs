namespace Lean
{
	/// <summary>This stores a language and an alias that maps to it.</summary>
	[System.Serializable]
	public class LeanCulture
	{
		public string Language;

		/// <summary>
		/// Alias is another name that resolves to this Language.
		/// </summary>
		public string Alias;
	}
}

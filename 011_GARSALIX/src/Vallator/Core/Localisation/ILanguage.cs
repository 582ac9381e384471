namespace Vallator.Core.Localisation
{
	/// <summary>
	/// A language the user interface can be shown in.
	/// </summary>
	public interface ILanguage
	{
		/// <summary>Culture name, for example "fr-FR".</summary>
		string Name { get; }
		/// <summary>English name of the language.</summary>
		string EnglishName { get; }
		/// <summary>Display name and English name together.</summary>
		string NativeDisplayName { get; }
		/// <summary>The language identifier (LCID).</summary>
		int LanguageID { get; }
		/// <summary>Suffix of the language resources.</summary>
		string ResourceSuffix { get; }
		bool IsCustomLanguage { get; }
		bool IsDefaultLanguage { get; }
		bool IsEmbeddedLanguage { get; }
	}
}

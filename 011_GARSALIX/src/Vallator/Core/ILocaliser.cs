namespace Vallator.Core.Localisation
{
	/// <summary>
	/// Maps a resource key to a localised string.
	/// </summary>
	public interface ILocaliser
	{
		string ResourceString(string key);

		/// <summary>
		/// The localised string of the key, formatted with the arguments.
		/// </summary>
		string ResourceString(string key, params object[] args);

		/// <summary>
		/// The language the strings are given in.
		/// </summary>
		ILanguage Language { get; }

		/// <summary>
		/// The satellite assembly holding the resources of the given language for the named
		/// language pack, or null when there is none.
		/// </summary>
		System.Reflection.Assembly GetLanguageAssembly(ILanguage language, string languagePackName);
	}
}

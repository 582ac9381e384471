namespace Vallator.Core.Localisation
{
	/// <summary>
	/// Something whose texts are set from the current language's resources.
	/// </summary>
	public interface ILocalisable
	{
		void LoadLanguageDependentResources(ILocaliser localiser);
	}
}

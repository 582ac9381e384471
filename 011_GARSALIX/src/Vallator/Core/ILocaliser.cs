namespace Vallator.Core
{
	/// <summary>
	/// Maps a resource key to a localised string.
	/// </summary>
	public interface ILocaliser
	{
		string ResourceString(string key);
	}
}

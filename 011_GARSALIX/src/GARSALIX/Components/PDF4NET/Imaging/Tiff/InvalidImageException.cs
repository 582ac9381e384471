using System;

namespace GARSALIX.Components.PDF4NET.Imaging.Tiff
{
	/// <summary>
	/// The TIFF data is not a valid image (a directory entry points outside the data).
	/// </summary>
	public class InvalidImageException : Exception
	{
		public InvalidImageException(string message)
			: base(message)
		{
		}
	}
}

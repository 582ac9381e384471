using System;
using System.Globalization;
using System.IO;

namespace Vallator.Core
{
	/// <summary>
	/// File and text helpers shared by the program and its plug-ins.
	/// </summary>
	public static class GlobalHelper
	{
		/// <summary>
		/// Deletes a file if it exists; a file that cannot be deleted is left in place.
		/// </summary>
		public static bool DeleteFile(string filePath)
		{
			try
			{
				if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
				{
					File.SetAttributes(filePath, FileAttributes.Normal);
					File.Delete(filePath);
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// The absolute form of a path: a relative path is taken from the given folder, an absolute one is
		/// returned as is.
		/// </summary>
		public static string GetPathRelativeTo(string path, string folder)
		{
			if (string.IsNullOrEmpty(path)) return path;
			if (Path.IsPathRooted(path)) return path;
			return Path.GetFullPath(Path.Combine(folder ?? string.Empty, path));
		}

		/// <summary>
		/// True when the text is a path or file name without invalid characters (nor any of the extra
		/// characters given).
		/// </summary>
		public static bool IsValidFileName(string fileName, params char[] extraInvalidChars)
		{
			if (string.IsNullOrEmpty(fileName) || fileName.Trim().Length == 0) return false;
			if (fileName.IndexOfAny(Path.GetInvalidPathChars()) > -1) return false;
			if (extraInvalidChars != null && fileName.IndexOfAny(extraInvalidChars) > -1) return false;
			string name = Path.GetFileName(fileName);
			if (string.IsNullOrEmpty(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) > -1) return false;
			return true;
		}

		/// <summary>
		/// True when the text reads as a decimal number in the current culture.
		/// </summary>
		public static bool IsDecimal(string text)
		{
			decimal value;
			return decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out value);
		}
	}
}

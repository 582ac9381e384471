/*
 * Returns successive tokens of a string, one per nextToken call, from a read position that each
 * call moves forward; when no separator is given, '\0' means splitting on tab, space, carriage
 * return and line feed.
 */
namespace GARSALIX.Components.PDF4NET.Graphics.Fonts 
{
	using System;

	/// <summary>
	/// Splits a string into tokens separated by whitespace or by a given separator.
	/// </summary>
	/// <remarks>
	/// internal class.
	/// </remarks>
	internal class StringTokenizer
	{
		private string theString;
		private int currentPosition;
		private char separator;

		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="data"></param>
		internal StringTokenizer(string data) 
		{
			theString = data;
			currentPosition = 0;
			separator = '\0';
		}

		internal StringTokenizer(string data, char separator)
		{
			theString = data;
			currentPosition = 0;
			this.separator = separator;
		}

		internal string nextToken()
		{
			char[] trimChars;
			if(separator == '\0')
			{
				trimChars = new char[]{'\t', ' ', '\r', '\n'};
			}
			else
			{
				char[] tempTrimChars = {separator};
				trimChars = tempTrimChars;
			}
			int totalCharsToBeTrimmed = 
				theString.Substring(currentPosition).Length;
			string resultString = 
				theString.Substring(currentPosition).TrimStart(trimChars);
			
			totalCharsToBeTrimmed = totalCharsToBeTrimmed 
				- resultString.Length;
			string tmpString = "";
			// Example: for "  ab cd" from position 0, the two leading blanks are skipped, the
			// token is "ab" and the position moves to 4; the next call returns "cd" and ends at 7,
			// and calls after that return an empty string.
			int trimPos = resultString.IndexOfAny(trimChars);
			if(trimPos == -1)
			{
				currentPosition += resultString.Length + totalCharsToBeTrimmed;
				tmpString = resultString.Trim();
			}
			else
			{
				tmpString = resultString.Substring(0, trimPos);
				currentPosition = currentPosition + trimPos + 
					totalCharsToBeTrimmed;
			}
			return tmpString;
		}
	}
}
